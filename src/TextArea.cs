/*
 * Positions one string inside a region and draws it with the shared button font. Either
 * SetScreenSize (relative to a centre and radius) or SetScreenPosition (relative to the whole
 * screen through MenuPosition) must run before DrawText. Each measures the text, shrinks the scale
 * until it fits, and applies the alignment. Each then stores scale and screenPos, which DrawText
 * maps through the global zoom and offsets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BrineRa.Games.Blobs
{
	class TextArea
	{
		internal Vector2 screenPos = new Vector2();
		internal float xOffset, yOffset;
		/// <summary>
		/// Fractions of Radius or of the screen size that bound the scaled text.
		/// </summary>
		internal float Width, Height;
		internal string Text;
		internal float scale;
		private Vector2 textSize;
		internal Color TextColor = Color.Black;
		private AlignmentEnum Align;

		public TextArea(string text, float offsetX, float offsetY, float width, float height, AlignmentEnum alignment = AlignmentEnum.Center)
		{
			Text = text;
			xOffset = offsetX;
			yOffset = offsetY;
			Width = width;
			Height = height;
			Align = alignment;
		}
		public void DrawText()
		{
			// screenPos is in unzoomed units; multiply by the zoom, then add the screen offset and
			// the area's corner.
			Vector2 origin = new Vector2(screenPos.X * Globals.g_screenZoom + Globals.g_screenOffsetX + Globals.g_screenArea.Left, screenPos.Y * Globals.g_screenZoom + Globals.g_screenOffsetY + Globals.g_screenArea.Top);

			Globals.g_spriteBatch.DrawString(Globals.g_buttonText, Text, origin, TextColor, 0, Vector2.Zero, scale * Globals.g_screenZoom, SpriteEffects.None, 0);
			// Draw the text
		}
		public void SetScreenSize(float HorizontalCenter, float VerticalCenter, float Radius)
		{
			// Returns early, so the previous scale and position stay.
			if (Radius <= 0) return;
			textSize = Globals.g_buttonText.MeasureString(Text);
			scale = Globals.g_baseScale;
			// Each pass cuts the scale by 5%: text 200 wide at scale 1 with Radius 100 and Width
			// 1.5 needs six passes (0.95^6 ≈ 0.735, giving 147).
			while (textSize.X * scale > Radius * Width || textSize.Y * scale > Radius * Height)
				scale *= 0.95F; //make text smaller to fit.
			// This default is kept for any alignment not matched below.
			float alignOffset = -textSize.X * scale / 2;
			switch (Align)
			{
				case AlignmentEnum.Left:
					alignOffset = 0;
					break;
				case AlignmentEnum.Center:
					alignOffset = -(textSize.X * scale / 2);
					break;
				case AlignmentEnum.Right:
					alignOffset = -(textSize.X * scale);
					break;
			}
			screenPos.X = HorizontalCenter + this.xOffset * Radius + alignOffset;
			// Subtracting half the scaled height centres the text vertically on the offset point.
			screenPos.Y = VerticalCenter + this.yOffset * Radius - textSize.Y * scale / 2;
		}


		public void SetScreenPosition(int ScreenWidth, int ScreenHeight)
		{

			if (ScreenHeight <= 0 || ScreenWidth <= 0) return;
			textSize = Globals.g_buttonText.MeasureString(Text);
			scale = Globals.g_baseScale;
			while (textSize.X * scale > ScreenWidth * Width || textSize.Y * scale > ScreenHeight * Height)
				scale *= 0.95F; //make text smaller to fit.
			MenuPosition p1 = new MenuPosition(xOffset, yOffset, textSize.X * scale);

			// After this, ScreenXPos and ScreenYPos give the anchor point that the alignment
			// shifts.
			p1.SetScreenSize(ScreenWidth, ScreenHeight);
			float alignOffset = -textSize.X * scale / 2;
			switch (Align)
			{
				case AlignmentEnum.Left:
					alignOffset = 0;
					break;
				case AlignmentEnum.Center:
					alignOffset = -(textSize.X * scale / 2);
					break;
				case AlignmentEnum.Right:
					alignOffset = -(textSize.X * scale);
					break;
			}
			screenPos.X = p1.ScreenXPos + alignOffset;
			screenPos.Y = p1.ScreenYPos - textSize.Y * scale / 2;
		}
	}
}
