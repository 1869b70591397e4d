/*
 * Tests GmSprite and GmMultiSprite against the shared GraphicsFixture by rendering into a 200x100
 * pixel array and reading single pixels back. They check how each sprite's screen area follows
 * from its centre and current frame size, plus hit testing, frame stepping, recolouring, clipped,
 * faded and stretched drawing, and XML round trips. Multi-sprite tests pair a sheet file from
 * SheetFile with the texture from SheetTexture, whose coloured regions match the frame rectangles,
 * so a pixel's colour shows which frame was drawn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace MidaRo.QuadaTor.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection share one GraphicsFixture instance and are not run in
    /// parallel with each other.
    /// </summary>
    [Collection("Graphics")]
    public class SpriteTests
    {
        GraphicsFixture mGfx;

        public SpriteTests(GraphicsFixture aGfx)
        {
            mGfx = aGfx;
        }

        /// <summary>
        /// Every Render call in this file is 200 pixels wide, so the stride here must stay 200 or
        /// pixel lookups land in the wrong row.
        /// </summary>
        static Color At(Color[] aPixels, int aX, int aY)
        {
            return GraphicsFixture.At(aPixels, 200, aX, aY);
        }

        [Fact]
        public void GmSpriteAreaFollowsCentreAndDraws()
        {
            GmSprite sprite = new GmSprite(new Vector2(100, 50), mGfx.Solid(Color.Red, 31, 20), "s");
            // The left edge 85 is 100 minus 15, so half of the odd width 31 is taken as 15; the
            // top is 50 minus 10.
            Assert.Equal(new Rectangle(85, 40, 31, 20), sprite.ScreenArea);
            sprite.CenterVector2 = new Vector2(20, 30);
            Assert.Equal(new Rectangle(5, 20, 31, 20), sprite.ScreenArea);
            // The left and top edges are inside; 36 is 5 plus 31, the first column past the right
            // edge.
            Assert.True(sprite.Contains(5, 20));
            Assert.False(sprite.Contains(36, 20));
            Assert.Equal(sprite.ScreenArea, new GmSprite(sprite).ScreenArea);

            Color[] px = mGfx.Render(200, 100, b => sprite.Draw(b));
            Assert.Equal(Color.Red, At(px, 5, 20));
            // The last red pixel is (35,39), the bottom-right corner of the 31x20 area starting at
            // (5,20).
            Assert.Equal(Color.Red, At(px, 35, 39));
            Assert.Equal(Color.Transparent, At(px, 36, 20));
            Assert.Equal(Color.Transparent, At(px, 5, 19));

            // The round trip keeps the centre, but the texture does not come back and must be
            // reattached.
            GmSprite back = new GmSprite().FromXML(sprite.ToXML());
            Assert.Equal(new Vector2(20, 30), back.CenterVector2);
            Assert.Null(back.Tx);
        }

        /// <summary>Frames: 0 red 30x20 at (0,0), 1 blue 10x8 at (30,0), 2 green 6x4 at (40,0).</summary>
        string SheetFile()
        {
            SpriteSheetList sheet = new SpriteSheetList("hero.png");
            sheet.AddItem(new SpriteSheetItem("walk0", new Rectangle(0, 0, 30, 20)));
            sheet.AddItem(new SpriteSheetItem("walk1", new Rectangle(30, 0, 10, 8)));
            sheet.AddItem(new SpriteSheetItem("walk2", new Rectangle(40, 0, 6, 4)));
            // A Guid in the name keeps each call's file separate from other runs and tests.
            string file = Path.Combine(Path.GetTempPath(), "quadator-" + Guid.NewGuid() + "strip.xml");
            // WriteFile reports success as a bool; the test fails here if the file cannot be
            // written.
            Assert.True(sheet.WriteFile(file));
            return file;
        }

        Texture2D SheetTexture()
        {
            // The 46x20 red base is frame 0; blue and green are pasted where frames 1 and 2 sit,
            // so all three colours appear once in the texture.
            Texture2D tx = mGfx.Solid(Color.Red, 46, 20);
            MyGraphics.PlaceOntoImage(tx, mGfx.Solid(Color.Blue, 10, 8), 30, 0);
            MyGraphics.PlaceOntoImage(tx, mGfx.Solid(Color.Green, 6, 4), 40, 0);
            return tx;
        }

        [Fact]
        public void GmMultiSpriteIsBuiltFromASheetFile()
        {
            string file = SheetFile();
            GmMultiSprite centred = new GmMultiSprite(new Vector2(100, 50), true, SheetTexture(), "hero", file);
            // Frame 0 is 30x20, so centring on (100,50) puts its corner at (85,40).
            Assert.Equal(new Rectangle(85, 40, 30, 20), centred.ScreenArea);
            Assert.Equal(0, centred.CurIdx);
            Assert.EndsWith("Name='hero', CurIdx=0", centred.ToString());

            // With the flag false, the position is the top-left corner: the centre becomes (10+15,
            // 10+10) = (25,20), and with no name given the sheet's image name is used.
            GmMultiSprite cornered = new GmMultiSprite(new Vector2(10, 10), false, SheetTexture(), file);
            Assert.Equal(new Vector2(25, 20), cornered.CenterVector2);
            Assert.Equal(new Rectangle(10, 10, 30, 20), cornered.ScreenArea);
            Assert.EndsWith("Name='hero.png', CurIdx=0", cornered.ToString());

            // Assert.Throws needs the exact type, so a missing sheet file must raise a plain
            // Exception, not a subclass.
            Assert.Throws<Exception>(() => new GmMultiSprite(Vector2.Zero, true, null, file + ".missing"));
        }

        [Fact]
        public void GmMultiSpriteStepsFramesAndRecolours()
        {
            GmMultiSprite sprite = new GmMultiSprite(new Vector2(100, 50), true, SheetTexture(), SheetFile());
            sprite.ChangeSheetIdx(1);
            // Frame 1 is 10x8, so the area recentres around (100,50) to start at (95,46).
            Assert.Equal(new Rectangle(95, 46, 10, 8), sprite.ScreenArea);
            // Index 3 is past the last of three frames and -1 is negative; neither changes the
            // current index.
            sprite.ChangeSheetIdx(3);
            sprite.ChangeSheetIdx(-1);
            Assert.Equal(1, sprite.CurIdx);
            Assert.True(sprite.Contains(95, 46));
            // Column 105 is 95 plus 10, just past frame 1's right edge.
            Assert.False(sprite.Contains(105, 46));

            sprite.IncrIdx();
            Assert.Equal(2, sprite.CurIdx);
            // Stepping from the last frame, index 2, wraps to 0.
            sprite.IncrIdx();
            Assert.Equal(0, sprite.CurIdx);

            Texture2D before = sprite.Tx;
            // Blue is swapped for yellow in a new texture; the assertions on before show that the
            // old texture is left blue.
            sprite.ChangeColors(new List<Color> { Color.Blue }, new List<Color> { Color.Yellow });
            Color[] px = new Color[46 * 20];
            sprite.Tx.GetData(px);
            // Pixel (35,5) lies in the blue frame 1 region (30 to 39, 0 to 7) and (5,5) in the red
            // region, so only the mapped colour changed.
            Assert.Equal(Color.Yellow, GraphicsFixture.At(px, 46, 35, 5));
            Assert.Equal(Color.Red, GraphicsFixture.At(px, 46, 5, 5));
            before.GetData(px);
            Assert.Equal(Color.Blue, GraphicsFixture.At(px, 46, 35, 5));
        }

        [Fact]
        public void GmMultiSpriteDrawsTheCurrentFrame()
        {
            GmMultiSprite sprite = new GmMultiSprite(new Vector2(100, 50), true, SheetTexture(), SheetFile());
            Color[] px = mGfx.Render(200, 100, b => sprite.Draw(b));
            Assert.Equal(Color.Red, At(px, 85, 40));
            Assert.Equal(Color.Red, At(px, 114, 59));
            // Frame 0 covers columns 85 to 114, so 115 is the first uncovered column.
            Assert.Equal(Color.Transparent, At(px, 115, 59));

            px = mGfx.Render(200, 100, b => sprite.DrawTransparent(b, 50));
            // At 50 both alpha and red come out near half of 255; the range allows for rounding.
            Assert.InRange(At(px, 100, 50).A, 126, 129);
            Assert.InRange(At(px, 100, 50).R, 126, 129);

            sprite.ChangeSheetIdx(1);
            px = mGfx.Render(200, 100, b => sprite.Draw(b));
            Assert.Equal(Color.Blue, At(px, 95, 46));
            Assert.Equal(Color.Transparent, At(px, 94, 46));

            sprite.ChangeSheetIdx(0);
            // The clip rectangle meets the sprite's area (85 to 114, 40 to 59) in columns 90 to 99
            // and rows 45 to 59, which the assertions below probe from each side.
            px = mGfx.Render(200, 100, b => sprite.DrawClipped(b, new Rectangle(90, 45, 10, 50), 0));
            Assert.Equal(Color.Transparent, At(px, 89, 50));
            Assert.Equal(Color.Red, At(px, 90, 45));
            Assert.Equal(Color.Red, At(px, 99, 59));
            Assert.Equal(Color.Transparent, At(px, 100, 50));
            Assert.Equal(Color.Transparent, At(px, 95, 44));

            // This clip rectangle does not overlap the sprite at all, so the whole render must
            // stay transparent.
            px = mGfx.Render(200, 100, b => sprite.DrawClipped(b, new Rectangle(150, 0, 10, 10), 0));
            Assert.All(px, c => Assert.Equal(Color.Transparent, c));

            // Stretched twice about the centre (100,50): 60x40 from (70,30).
            px = mGfx.Render(200, 100, b => sprite.RotateStretchDraw(b, 0f, 2));
            Assert.Equal(Color.Red, At(px, 70, 30));
            Assert.Equal(Color.Red, At(px, 129, 69));
            // Columns 69 and 130 lie one pixel outside the 70 to 129 span of the stretched image.
            Assert.Equal(Color.Transparent, At(px, 69, 30));
            Assert.Equal(Color.Transparent, At(px, 130, 69));
        }

        [Fact]
        public void GmMultiSpriteXmlRoundTripKeepsCentreSheetAndIndex()
        {
            GmMultiSprite sprite = new GmMultiSprite(new Vector2(100, 50), true, SheetTexture(), SheetFile());
            sprite.ChangeSheetIdx(1);
            // Besides the centre and index, the whole sheet list is serialised: all three frames
            // and their rectangles come back.
            GmMultiSprite back = new GmMultiSprite().FromXML(sprite.ToXML());
            Assert.Equal(new Vector2(100, 50), back.CenterVector2);
            Assert.Equal(1, back.CurIdx);
            Assert.Equal(3, back.Sheet.GetCount());
            Assert.Equal(new Rectangle(30, 0, 10, 8), back.Sheet.GetItem(1).Rect);

            back.Tx = sprite.Tx;
            // The centre is set again after the texture is attached so the area is recomputed with
            // the frame size now known; only then does it match the source sprite.
            back.CenterVector2 = back.CenterVector2;
            Assert.Equal(sprite.ScreenArea, back.ScreenArea);
        }
    }
}
