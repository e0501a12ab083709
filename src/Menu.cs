/*
 * Lays out menu blobs and animates them into place. Each MenuItem stores its start and target
 * positions as screen fractions. MenuSet.ResetMenu records the screen size, makes itself every
 * item's Parent, and has each item convert both positions to pixels and split the distance into
 * equal per-step slides and growth. MenuSet.Expand is then called repeatedly, stepping items until
 * a call moves none of them. SetMenu starts the items at their start positions, while the public
 * ResetMenu places them straight at their targets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BrineRa.Games.Blobs
{
	/// <summary>
	/// A circle given as fractions of the screen, with an optional polar offset from that point,
	/// plus the pixel values that SetScreenSize derives from them.
	/// </summary>
	public class MenuPosition
	{
		internal float XPos;
		internal float YPos;
		internal float Radius;
		internal float OffsetAngle;
		internal float OffsetRadius;
		internal float ScreenXPos;
		internal float ScreenYPos;
		internal float ScreenRadius;
		public MenuPosition()
		{
		}
		public MenuPosition(float x, float y, float radius)
		{
			XPos = x;
			YPos = y;
			Radius = radius;
			OffsetAngle = 0;
			OffsetRadius = 0;
		}
		public MenuPosition(float x, float y, float radius, float offsetAngle, float offsetRadius)
		{
			XPos = x;
			YPos = y;
			Radius = radius;
			OffsetAngle = offsetAngle;
			OffsetRadius = offsetRadius;
		}
		public void CopyTo(MenuPosition position)
		{
			position.XPos = XPos;
			position.YPos = YPos;
			position.Radius = Radius;
			position.OffsetAngle = OffsetAngle;
			position.OffsetRadius = OffsetRadius;
			position.ScreenXPos = ScreenXPos;
			position.ScreenYPos = ScreenYPos;
			position.ScreenRadius = ScreenRadius;
		}
		/// <summary>
		/// Converts the fractions to pixels inside a band at most 1.6 times as tall as it is wide,
		/// with half of any extra height split between the top and bottom margins. For a 600x1200
		/// screen outside trial mode, VertMargin is (1200 - 960) / 4 = 60 and Height is 1080, so
		/// (0.5, 0.5) maps to (300, 600). Because 960 &lt; 1080, a Radius of 0.25 gives 240 / 1.6 =
		/// 150 pixels.
		/// </summary>
		internal void SetScreenSize(int Horizontal, int Vertical)
		{
			// Calculate Screen Space
			float VertFactor = 1.6f;
			float ExtraMargin = 0;
			if (Functions.IsTrialMode())
			{
				// Trial mode removes max(80, width / 8) from the height and shifts every position
				// down by the same amount, which leaves that strip at the top empty.
				Vertical -= Math.Max(80, Globals.g_screenArea.Width / 8);
				ExtraMargin = Math.Max(80, Globals.g_screenArea.Width / 8);
			}
			int LeftSide = 0;
			int VertMargin = (int)(Vertical - (Horizontal * VertFactor)) / 4;
			if (VertMargin < 0)
				VertMargin = 0;
			int Width = Horizontal;
			int Height = Vertical - (VertMargin * 2);
			if (this.OffsetRadius == 0)
			{
				ScreenXPos = (int)(Width * XPos) + LeftSide;
				ScreenYPos = (int)(Height * YPos) + VertMargin + ExtraMargin;
			}
			else
			{
				float XCenter = (int)(Width * XPos) + LeftSide;
				float YCenter = (int)(Height * YPos) + VertMargin + ExtraMargin;
				// The offset distance is scaled like the radius: the smaller of width times 1.6
				// and height, times OffsetRadius, divided by 1.6. Functions.CalcOffset combines it
				// with the centre and angle to give the final point.
				float OffsetRadius = Math.Min(Width * VertFactor, Height) * this.OffsetRadius / VertFactor;
				Vector2 Offset = Functions.CalcOffset(XCenter, YCenter, this.OffsetAngle, OffsetRadius);
				ScreenXPos = Offset.X;
				ScreenYPos = Offset.Y;
			}
			if (Radius < 0)
			{
				// A negative Radius gives a random start of 0 down to -(BaseLine - 1) pixels; at
				// 600x1080, BaseLine is 16, giving -15 to 0. Blobs draw at size zero until their
				// radius turns positive, so these random starts make the blobs appear at different
				// steps.
				int BaseLine = (Width + Height) / 100;
				ScreenRadius = Globals.g_rand.Next(BaseLine) * -1;
			}
			else
			{
				if (Width * VertFactor > Height)
					ScreenRadius = (int)(Height * Radius);
				else
					ScreenRadius = (int)(Width * VertFactor * Radius);
				ScreenRadius /= VertFactor;
			}
		}
		internal MenuPosition Clone()
		{
			MenuPosition position = new MenuPosition();
			position.Radius = Radius;
			position.ScreenRadius = ScreenRadius;
			position.XPos = XPos;
			position.ScreenXPos = ScreenXPos;
			position.YPos = YPos;
			position.ScreenYPos = ScreenYPos;
			position.OffsetAngle = OffsetAngle;
			position.OffsetRadius = OffsetRadius;
			return position;
		}
	}
	public class MenuItem
	{
		internal MenuSet Parent;
		internal BlobSprite Sprite;
		internal List<IconSprite> Icons = new List<IconSprite>();
		internal List<TextArea> Texts = new List<TextArea>();
		internal MenuPosition CurrentPosition = new MenuPosition();
		internal MenuPosition StartPosition = new MenuPosition();
		internal MenuPosition TargetPosition = new MenuPosition();
		internal MenuPosition IconOffset = new MenuPosition(0, 0, 1);
		internal MenuPosition LinkPosition = new MenuPosition();
		internal BlobColor MenuColor;
		internal float Expansion;
		internal float XSlide;
		internal float YSlide;
		private int AnimationsRemaining;
		/// <summary>
		/// Write-only: each assignment other than Nothing appends another icon, so assigning twice
		/// adds two icons.
		/// </summary>
		internal MenuIconEnum Icon
		{
			set
			{
				if (value != MenuIconEnum.Nothing)
					Icons.Add(new IconSprite(value));
			}
		}
		internal Enums.MenuLink MenuLink;
		internal Enums.ToggleSetting ToggleSetting;
		internal Enums.ChangeSetting ChangeSetting;
		internal int NewValue;
		public Boolean IsBackButton = false;
		/// <summary>
		/// Slides the item from the start point to the target point while its radius grows from
		/// startRadius to radius. The offset angle and radius are zero on all three positions.
		/// </summary>
		public MenuItem(BlobColor col, float x, float y, float radius, float startX, float startY, float startRadius)
		{
			MenuColor = col;
			CurrentPosition.XPos = StartPosition.XPos = startX;
			CurrentPosition.YPos = StartPosition.YPos = startY;
			CurrentPosition.Radius = StartPosition.Radius = startRadius;
			CurrentPosition.OffsetAngle = StartPosition.OffsetAngle = TargetPosition.OffsetAngle = 0;
			CurrentPosition.OffsetRadius = StartPosition.OffsetRadius = TargetPosition.OffsetRadius = 0;
			TargetPosition.XPos = x;
			TargetPosition.YPos = y;
			TargetPosition.Radius = radius;
		}
		/// <summary>
		/// Chains to the six-argument constructor with literal zero offsets, so pos.OffsetAngle and
		/// pos.OffsetRadius are not carried over.
		/// </summary>
		public MenuItem(BlobColor col, MenuPosition pos)
			: this(col, pos.XPos, pos.YPos, pos.Radius, 0, 0)
		{
		}
		/// <summary>
		/// Grows the item in place. The start and current positions share the target's point and
		/// offsets but use Radius -1, which SetScreenSize turns into a random non-positive radius.
		/// </summary>
		public MenuItem(BlobColor col, float x, float y, float radius, float offsetAngle = 0, float offsetRadius = 0)
		{
			MenuColor = col;
			CurrentPosition.XPos = TargetPosition.XPos = StartPosition.XPos = x;
			CurrentPosition.YPos = TargetPosition.YPos = StartPosition.YPos = y;
			CurrentPosition.OffsetAngle = TargetPosition.OffsetAngle = StartPosition.OffsetAngle = offsetAngle;
			CurrentPosition.OffsetRadius = TargetPosition.OffsetRadius = StartPosition.OffsetRadius = offsetRadius;
			CurrentPosition.Radius = StartPosition.Radius = -1;
			TargetPosition.Radius = radius;
		}
		/// <summary>
		/// Needs Parent to be set, because both positions are sized from Parent.HSize and VSize;
		/// MenuSet.ResetMenu assigns it first. Colored items get Random.Next(5, 10), which is 5 to
		/// 9 steps; for example, 8 steps from radius -4 to 60 give an Expansion of 8 per step.
		/// Items colored Nothing get a single step and no new sprite.
		/// </summary>
		internal void ResetBlob(Boolean fullSize)
		{
			StartPosition.SetScreenSize(Parent.HSize, Parent.VSize);
			TargetPosition.SetScreenSize(Parent.HSize, Parent.VSize);
			if (fullSize)
				TargetPosition.CopyTo(CurrentPosition);
			else
				StartPosition.CopyTo(CurrentPosition);
			int Radius = (int)(CurrentPosition.ScreenRadius > 0 ? CurrentPosition.ScreenRadius * 2 : 0);
			if (MenuColor != BlobColor.Nothing)
			{
				AnimationsRemaining = Globals.g_rand.Next(5, 10);
				Sprite = new BlobSprite(MenuColor, 100, (int)CurrentPosition.ScreenXPos, (int)CurrentPosition.ScreenYPos, Radius, false);
			}
			else
			{
				AnimationsRemaining = 1;
			}
			XSlide = (TargetPosition.ScreenXPos - StartPosition.ScreenXPos) / AnimationsRemaining;
			YSlide = (TargetPosition.ScreenYPos - StartPosition.ScreenYPos) / AnimationsRemaining;
			Expansion = (TargetPosition.ScreenRadius - StartPosition.ScreenRadius) / AnimationsRemaining;
			// Icons and texts are placed against the target position, not the current one, so they
			// sit at their final place from the start.
			foreach (IconSprite Icon in Icons)
			{
				Icon.SetSize((int)(TargetPosition.ScreenRadius * 1.5 * Icon.Offset.Radius));
				Icon.SetPosition(
					(int)(TargetPosition.ScreenXPos + Icon.Offset.XPos * TargetPosition.ScreenRadius),
					(int)(TargetPosition.ScreenYPos + Icon.Offset.YPos * TargetPosition.ScreenRadius));
			}
			foreach (TextArea Text in Texts)
			{
				// Texts are laid out only when the target has a positive pixel radius.
				if (this.TargetPosition.ScreenRadius > 0)
					Text.SetScreenSize(this.TargetPosition.ScreenXPos, this.TargetPosition.ScreenYPos, this.TargetPosition.ScreenRadius);
			}
		}
		/// <summary>
		/// Takes one animation step and returns true if a step was taken. The last step copies the
		/// target values instead of adding one more slide, so rounding error built up over the
		/// steps cannot leave the item off target.
		/// </summary>
		internal Boolean Expand()
		{
			if (AnimationsRemaining == 0)
				return false;
			AnimationsRemaining--;
			if (AnimationsRemaining == 0)
			{
				CurrentPosition.ScreenXPos = TargetPosition.ScreenXPos;
				CurrentPosition.ScreenYPos = TargetPosition.ScreenYPos;
				CurrentPosition.ScreenRadius = TargetPosition.ScreenRadius;
			}
			else
			{
				CurrentPosition.ScreenXPos += XSlide;
				CurrentPosition.ScreenYPos += YSlide;
				CurrentPosition.ScreenRadius += Expansion;
			}
			if (Sprite != null)
			{
				Sprite.SetPosition((int)CurrentPosition.ScreenXPos, (int)CurrentPosition.ScreenYPos);
				Sprite.SetSize((int)(CurrentPosition.ScreenRadius > 0 ? CurrentPosition.ScreenRadius * 2 : 0));
			}
			return true;
		}
		internal void AddIcon(IconSprite sprite)
		{
			Icons.Add(sprite);
		}
		internal void AddIcon(MenuIconEnum menuIconEnum, float xOffset, float yOffset, float scale)
		{
			Icons.Add(new IconSprite(menuIconEnum, xOffset, yOffset, scale));
		}
		internal void AddText(string text, float x, float y, float width, float height, AlignmentEnum alignment)
		{
			Texts.Add(new TextArea(text, x, y, width, height, alignment));
		}
	}
	public class MenuSet
	{
		internal List<MenuItem> MenuItems = new List<MenuItem>();
		internal List<TextArea> Texts = new List<TextArea>();
		internal Boolean FullyExpanded = false;
		internal int SquareSize = 0;
		internal int HSize;
		internal int VSize;
		internal GameData Game = null;
		internal String AutoMenu = "";
		/// <summary>
		/// Clearing FullyExpanded before the reset lets Expand animate the items outward from their
		/// start positions.
		/// </summary>
		internal void SetMenu()
		{
			this.FullyExpanded = false;
			Globals.g_currentStage = GameStage.MenuLoading;
			ResetMenu(false);
		}
		internal void ResetMenu()
		{
			FullyExpanded = true;
			if (Globals.g_currentStage == GameStage.MenuLoading || Globals.g_currentStage == GameStage.MenuTransition)
				Globals.g_currentStage = GameStage.MenuShowing;
			ResetMenu(true);
		}
		private void ResetMenu(Boolean useTargetPosition)
		{
			HSize = Globals.g_screenArea.Width;
			VSize = Globals.g_screenArea.Height;
			SquareSize = Math.Min(HSize, VSize);
			foreach (MenuItem item in MenuItems)
			{
				item.Parent = this;
				item.ResetBlob(useTargetPosition);
			}
			foreach (TextArea text in Texts)
			{
				text.SetScreenPosition(HSize, VSize);
			}
		}
		/// <summary>
		/// The set is marked expanded only after a call in which no item stepped, which takes one
		/// call more than the longest item's step count. After the public ResetMenu it is already
		/// marked expanded, so the call returns at once.
		/// </summary>
		internal void Expand(GameTime time)
		{
			if (this.FullyExpanded)
				return;

			this.FullyExpanded = true;
			foreach (MenuItem item in MenuItems)
			{
				if (item.Expand())
					this.FullyExpanded = false;
			}
		}
	}
}
