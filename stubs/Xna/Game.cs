// Stand-in for the XNA framework: the game loop, its Windows Forms window and the graphics
// device manager.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public class GameTime
    {
        /// <summary>
        /// Carries only the elapsed time, where XNA's GameTime also gives TotalGameTime and
        /// IsRunningSlowly.
        /// </summary>
        public GameTime(TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    /// <summary>
    /// The form the game draws on: double buffered, and painted only from the back buffer.
    /// </summary>
    internal class GameForm : Form
    {
        internal GameForm()
        {
            DoubleBuffered = true;
            KeyPreview = true;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }

    public class GameWindow
    {
        internal readonly GameForm Form;

        internal GameWindow(GameForm form)
        {
            Form = form;
            form.ClientSizeChanged += (sender, e) =>
            {
                if (ClientSizeChanged != null)
                {
                    ClientSizeChanged(this, EventArgs.Empty);
                }
            };
        }

        public IntPtr Handle
        {
            get { return Form.Handle; }
        }

        public string Title
        {
            get { return Form.Text; }
            set { Form.Text = value; }
        }

        public bool AllowUserResizing
        {
            get { return Form.FormBorderStyle == FormBorderStyle.Sizable; }
            set { Form.FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle; }
        }

        public event EventHandler<EventArgs> ClientSizeChanged;
    }

    /// <summary>
    /// Runs Update in fixed 1/60 s steps on a Forms timer, catching up with real time a few steps
    /// at most per tick, then one Draw that is painted to the window.
    /// </summary>
    public class Game : IDisposable
    {
        /// <summary>
        /// Fixed at a sixtieth of a second: XNA's TargetElapsedTime and IsFixedTimeStep, which set
        /// or switch off the step, have no counterpart here.
        /// </summary>
        private static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        private const int MaxStepsPerTick = 5;

        private readonly Timer timer = new Timer() { Interval = 15 };
        private readonly Stopwatch clock = new Stopwatch();
        private TimeSpan lag = TimeSpan.Zero;
        private TimeSpan previous = TimeSpan.Zero;
        private bool initialized;
        private bool exiting;

        public Game()
        {
            Window = new GameWindow(new GameForm());
            Content = new ContentManager();
            IsActive = true;
            Window.Form.MouseMove += (sender, e) => Mouse.Move(e.X, e.Y);
            Window.Form.MouseDown += (sender, e) => Mouse.Press(e.Button, e.X, e.Y, true);
            Window.Form.MouseUp += (sender, e) => Mouse.Press(e.Button, e.X, e.Y, false);
            Window.Form.KeyDown += (sender, e) => Keyboard.Press(e.KeyCode, true);
            Window.Form.KeyUp += (sender, e) => Keyboard.Press(e.KeyCode, false);
            Window.Form.Activated += (sender, e) => SetActive(true);
            Window.Form.Deactivate += (sender, e) => SetActive(false);
            Window.Form.FormClosing += (sender, e) => Shutdown();
            timer.Tick += (sender, e) => Tick();
        }

        public GameWindow Window { get; private set; }

        public ContentManager Content { get; private set; }

        internal GraphicsDeviceManager GraphicsManager { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return GraphicsManager.GraphicsDevice; }
        }

        /// <summary>
        /// True from the start: without a window manager a shown form never raises Activated.
        /// </summary>
        public bool IsActive { get; private set; }

        public bool IsMouseVisible { get; set; }

        public event EventHandler<EventArgs> Activated;
        public event EventHandler<EventArgs> Deactivated;

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void OnExiting(object sender, EventArgs args)
        {
        }

        public void Run()
        {
            EnsureInitialized();
            Window.Form.Show();
            clock.Start();
            timer.Start();
            Application.Run(Window.Form);
        }

        /// <summary>
        /// One Update and one Draw into the back buffer, for a test to drive the game.
        /// </summary>
        public void RunOneFrame()
        {
            EnsureInitialized();
            Update(new GameTime(Step));
            Draw(new GameTime(Step));
        }

        public void Exit()
        {
            Shutdown();
            Window.Form.Close();
        }

        public void Dispose()
        {
            timer.Dispose();
            UnloadContent();
            Window.Form.Dispose();
        }

        private void EnsureInitialized()
        {
            if (!initialized)
            {
                initialized = true;
                Initialize();
            }
        }

        private void Tick()
        {
            TimeSpan now = clock.Elapsed;
            lag += now - previous;
            previous = now;
            int steps = 0;
            while (lag >= Step && steps < MaxStepsPerTick && !exiting)
            {
                Update(new GameTime(Step));
                lag -= Step;
                steps++;
            }
            if (steps == MaxStepsPerTick)
            {
                lag = TimeSpan.Zero;
            }
            if (steps > 0 && !exiting)
            {
                Draw(new GameTime(Step));
                GraphicsDevice.Present(Window.Form);
            }
        }

        private void SetActive(bool active)
        {
            if (IsActive == active)
            {
                return;
            }
            IsActive = active;
            EventHandler<EventArgs> handler = active ? Activated : Deactivated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Closing the window deactivates it, as on Windows, then the game is told it is exiting.
        /// </summary>
        private void Shutdown()
        {
            if (exiting)
            {
                return;
            }
            exiting = true;
            timer.Stop();
            SetActive(false);
            OnExiting(this, EventArgs.Empty);
        }
    }

    public class GraphicsDeviceManager
    {
        private readonly Game game;
        private FormBorderStyle windowedBorder;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.GraphicsManager = this;
            // The device exists as soon as the manager is made, where XNA creates it only once Run
            // starts, so that before then its GraphicsDevice is null.
            GraphicsDevice = new GraphicsDevice(game.Window.Form);
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 480;
            PreferredBackBufferFormat = SurfaceFormat.Color;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public SurfaceFormat PreferredBackBufferFormat { get; set; }

        public bool IsFullScreen { get; private set; }

        public void ApplyChanges()
        {
            // In fullscreen the preferred size is not applied, where XNA would switch the display
            // to it.
            if (!IsFullScreen)
            {
                game.Window.Form.ClientSize = new System.Drawing.Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
            }
        }

        /// <summary>
        /// Fullscreen is a borderless window the size of the screen, never a maximized one.
        /// </summary>
        public void ToggleFullScreen()
        {
            Form form = game.Window.Form;
            if (!IsFullScreen)
            {
                windowedBorder = form.FormBorderStyle;
                form.FormBorderStyle = FormBorderStyle.None;
                form.Bounds = Screen.FromControl(form).Bounds;
                IsFullScreen = true;
            }
            else
            {
                form.FormBorderStyle = windowedBorder;
                IsFullScreen = false;
                ApplyChanges();
            }
        }
    }
}
