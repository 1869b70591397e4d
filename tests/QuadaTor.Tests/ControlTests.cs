/*
 * Tests MyPercentBar, MyTextBox and MultiColorString in two ways: by calling their input methods
 * and checking their state, and by drawing them through GraphicsFixture and reading single pixels
 * back. Every coordinate in the assertions follows from the fixed layouts that Bar and Box build
 * and from the 6x10 glyphs of the block font.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MidaRo.QuadaTor.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another and share one GraphicsFixture, and with
    /// it one graphics device.
    /// </summary>
    [Collection("Graphics")]
    public class ControlTests
    {
        GraphicsFixture mGfx;

        public ControlTests(GraphicsFixture aGfx)
        {
            mGfx = aGfx;
        }

        /// <summary>Border 300x50 at (10,20), so the inner box is 290x46 at (15,22).</summary>
        MyPercentBar Bar(int aPercent)
        {
            // The textures are larger than the bar so that the screen-area source rectangles stay
            // inside them.
            return new MyPercentBar(new Rectangle(10, 20, 300, 50), aPercent, mGfx.Solid(Color.White, 320, 80),
                mGfx.Solid(Color.Red, 320, 80), mGfx.Solid(Color.Blue, 320, 80), mGfx.Solid(Color.Gray, 320, 80));
        }

        [Fact]
        public void PercentBarSetsClicksAndCopies()
        {
            MyPercentBar bar = Bar(40);
            // Set clamps to the range 0 to 100.
            bar.Set(150);
            Assert.Equal(100, bar.PercentUsed);
            bar.Set(-5);
            Assert.Equal(0, bar.PercentUsed);

            // The percent is the click's offset within the 290-pixel inner box: (160-15)/290 is
            // 0.5, giving 50; x=15 is the left edge, giving 0; x=307 is past the inner box's right
            // end and is reported as 100.
            bar.HandleMouseClick(160, 30);
            Assert.Equal(50, bar.PercentUsed);
            bar.HandleMouseClick(15, 30);
            Assert.Equal(0, bar.PercentUsed);
            bar.HandleMouseClick(307, 30);
            Assert.Equal(100, bar.PercentUsed);

            // The copy keeps both the value and the layout, so the same click gives the same 50.
            MyPercentBar copy = new MyPercentBar(Bar(40));
            Assert.Equal(40, copy.PercentUsed);
            copy.HandleMouseClick(160, 30);
            Assert.Equal(50, copy.PercentUsed);

            // The default bar has the same border and insets.
            MyPercentBar plain = new MyPercentBar();
            plain.HandleMouseClick(160, 30);
            Assert.Equal(50, plain.PercentUsed);
            // At 50 percent the used box is half of the 290-wide inner box, 145 pixels.
            Assert.Contains("UsedBox={X:15 Y:22 Width:145 Height:46}", plain.ToString());

            Assert.True(bar.LocInPercentBox(100, 30));
            // The border covers y from 20 to 69, so y=71 is outside it.
            Assert.False(bar.LocInPercentBox(100, 71));
            bar.IsDisabled = true;
            // A disabled bar reports no hit even inside its box.
            Assert.False(bar.LocInPercentBox(100, 30));
        }

        [Fact]
        public void PercentBarDrawsUsedAndRemainingParts()
        {
            MyPercentBar bar = Bar(40);
            Color[] px = mGfx.Render(320, 80, b => bar.Draw(new GameTime(), b));
            // x=12 lies in the 5-pixel border inset, so the border texture shows there.
            Assert.Equal(Color.White, GraphicsFixture.At(px, 320, 12, 30));
            // 40 percent of 290 is 116, so the used part covers x from 15 to 130 and the remaining
            // part starts at 131.
            Assert.Equal(Color.Red, GraphicsFixture.At(px, 320, 130, 30));
            Assert.Equal(Color.Blue, GraphicsFixture.At(px, 320, 131, 30));
            // x=311 is past the border's right edge at 309, so only the transparent clear colour
            // is left there.
            Assert.Equal(Color.Transparent, GraphicsFixture.At(px, 320, 311, 30));

            bar.IsDisabled = true;
            px = mGfx.Render(320, 80, b => bar.Draw(new GameTime(), b));
            // When disabled, the disabled texture covers both the used and the remaining part.
            Assert.Equal(Color.Gray, GraphicsFixture.At(px, 320, 20, 30));
            Assert.Equal(Color.Gray, GraphicsFixture.At(px, 320, 200, 30));
        }

        /// <summary>Box 200x30 at (10,10): text starts at (15,20), and each character is 6 wide.</summary>
        MyTextBox Box(string aText)
        {
            return new MyTextBox(mGfx.Solid(Color.Green, 260, 100), mGfx.Solid(Color.White, 260, 100),
                new Rectangle(10, 10, 200, 30), aText, Color.Red, mGfx.BlockFont(), 5);
        }

        [Fact]
        public void TextBoxPlacesTheCaretWhereClicked()
        {
            MyTextBox box = Box("abc");
            Assert.Equal(new Vector2(15, 20), box.TextLoc);
            // x=22 is 7 pixels into the text, inside the first 6-pixel character, which gives
            // caret index 1.
            box.HandleMouseClick(box.IndexOfMouse(22, 25));
            Assert.True(box.IsSelected);
            Assert.Equal(1, box.CaretIdx);
            Assert.Equal(0, box.IndexOfMouse(5, 25));
            // Clicks left of the text give index 0 and clicks past its end give its length; an
            // empty box always gives 0.
            Assert.Equal(3, box.IndexOfMouse(100, 25));
            Assert.Equal(0, Box("").IndexOfMouse(100, 25));
        }

        [Fact]
        public void TextBoxEditsWithKeys()
        {
            MyTextBox box = Box("abc");
            KeyboardState plain = new KeyboardState(), shift = new KeyboardState(Keys.LeftShift);
            // The box is not yet selected, so the key is ignored.
            box.HandlePressedKey(plain, Keys.X);
            Assert.Equal("abc", box.Text);

            box.HandleMouseClick(1);
            box.HandlePressedKey(plain, Keys.X);
            // Shift held in the keyboard state makes the letter uppercase.
            box.HandlePressedKey(shift, Keys.Y);
            Assert.Equal("axYbc", box.Text);
            // With five characters already in the box the digit is refused; after Backspace leaves
            // four, the same key is accepted.
            box.HandlePressedKey(plain, Keys.D5);
            Assert.Equal("axYbc", box.Text);

            box.HandlePressedKey(plain, Keys.Back);
            box.HandlePressedKey(plain, Keys.D5);
            Assert.Equal("ax5bc", box.Text);
            Assert.Equal(3, box.CaretIdx);
            box.HandlePressedKey(plain, Keys.Left);
            // Left moves the caret to 2, and Delete then removes the character after the caret
            // without moving it.
            box.HandlePressedKey(plain, Keys.Delete);
            Assert.Equal("axbc", box.Text);
            Assert.Equal(2, box.CaretIdx);
            box.HandlePressedKey(plain, Keys.Right);
            box.HandlePressedKey(plain, Keys.Right);
            box.HandlePressedKey(plain, Keys.Right);
            // Right stops at the text length.
            Assert.Equal(4, box.CaretIdx);
            // Delete at the end of the text changes nothing.
            box.HandlePressedKey(plain, Keys.Delete);
            Assert.Equal("axbc", box.Text);

            box.SetText("a");
            box.HandlePressedKey(plain, Keys.Back);
            // Backspace and Left at the start of the text both do nothing.
            box.HandlePressedKey(plain, Keys.Left);
            Assert.Equal("a", box.Text);
            Assert.Equal(0, box.CaretIdx);
            box.HandlePressedKey(plain, Keys.Z);
            Assert.Equal("za", box.Text);

            // An inactive box ignores keys, reports no hit and maps every position to index 0.
            box.SetActive(false);
            box.HandlePressedKey(plain, Keys.Q);
            Assert.Equal("za", box.Text);
            Assert.False(box.LocInBox(20, 20));
            Assert.Equal(0, box.IndexOfMouse(100, 25));
        }

        [Fact]
        public void TextBoxMovesAndDrawsTextWithTheCaret()
        {
            MyTextBox box = Box("ab");
            // Move shifts the area and the text position by the same amount.
            box.Move(new Vector2(50, 60));
            Assert.Equal(new Rectangle(50, 60, 200, 30), box.ScreenArea);
            Assert.Equal(new Vector2(55, 70), box.TextLoc);
            Assert.True(box.LocInBox(50, 60));

            Color[] px = mGfx.Render(260, 100, b => box.Draw(new GameTime(), b));
            Assert.Equal(Color.Green, GraphicsFixture.At(px, 260, 51, 61));
            Assert.Equal(Color.White, GraphicsFixture.At(px, 260, 53, 75));
            // The two 6-wide red blocks of "ab" run from x=55 to 66 and from y=70 to 79.
            Assert.Equal(Color.Red, GraphicsFixture.At(px, 260, 55, 75));
            Assert.Equal(Color.Red, GraphicsFixture.At(px, 260, 66, 79));
            Assert.Equal(Color.White, GraphicsFixture.At(px, 260, 70, 75));

            box.HandleMouseClick(1);
            px = mGfx.Render(260, 100, b => box.Draw(new GameTime(), b));
            // Once the box is selected the caret is drawn as a '|' glyph after index 1, which
            // pushes 'b' to x 67 to 72; so x=70 turns red and x=73 stays white.
            Assert.Equal(Color.Red, GraphicsFixture.At(px, 260, 70, 75));
            Assert.Equal(Color.White, GraphicsFixture.At(px, 260, 73, 75));
        }

        [Fact]
        public void MultiColorStringDrawsThreeCopiesAtTheirOffsets()
        {
            MultiColorString title = new MultiColorString(new Vector2(10, 10), "a", Color.Red, Color.White, Color.Blue, mGfx.BlockFont());
            Color[] px = mGfx.Render(40, 40, b => title.Draw(new GameTime(), b));
            // The red copy sits 2 pixels up and left and the blue copy 4 down and right. (15,19)
            // lies inside the blue copy but reads white, so the white copy is drawn over it.
            Assert.Equal(Color.Red, GraphicsFixture.At(px, 40, 8, 8));
            Assert.Equal(Color.White, GraphicsFixture.At(px, 40, 10, 10));
            Assert.Equal(Color.White, GraphicsFixture.At(px, 40, 15, 19));
            Assert.Equal(Color.Blue, GraphicsFixture.At(px, 40, 19, 23));
            Assert.Equal(Color.Transparent, GraphicsFixture.At(px, 40, 20, 24));
            Assert.Equal(Color.Transparent, GraphicsFixture.At(px, 40, 7, 8));

            title.ScreenTextLoc = new Vector2(20, 20);
            // The copy constructor carries the moved position, so every copy shifts by (10,10).
            px = mGfx.Render(40, 40, b => new MultiColorString(title).Draw(new GameTime(), b));
            Assert.Equal(Color.Red, GraphicsFixture.At(px, 40, 18, 18));
            Assert.Equal(Color.Blue, GraphicsFixture.At(px, 40, 29, 33));
        }
    }
}
