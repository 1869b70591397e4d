/*
 * Tests static helpers that need no graphics device: ByteConvert's UTF-8 conversions, Globals'
 * string list, colour, distance and key-to-char helpers, IdLibrary's error check and UTF-8 string
 * writer, and ScUtility's mouse comparisons. Mouse builds MouseState values with the arguments in
 * left, right, middle order.
 */
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MidaRo.QuadaTor.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void ByteConvertConvertsAsUtf8()
        {
            byte[] bytes = ByteConvert.StringToArray("héllo");
            // The é takes two bytes in UTF-8, so five characters give six bytes.
            Assert.Equal(6, bytes.Length);
            Assert.Equal("héllo", ByteConvert.ArrayToString(bytes));
            // Starting at byte 1 and reading 4 bytes covers é (2 bytes) plus "ll".
            Assert.Equal("éll", ByteConvert.ArrayToString(bytes, 1, 4));
            Assert.Equal("(null)", ByteConvert.ArrayToString(null));
            Assert.Equal("(null)", ByteConvert.ArrayToString(null, 0, 1));
            // Bytes 2 and 3 are the second byte of é and the first 'l'.
            Assert.Equal(new byte[] { 0xA9, (byte)'l' }, ByteConvert.MakeZeroBased(bytes, 2, 2));
            // é maps to 0xC3, its first UTF-8 byte.
            Assert.Equal(0xC3, ByteConvert.CharToByte('é'));
            Assert.Equal((byte)'A', ByteConvert.CharToByte('A'));
            Assert.Equal('A', ByteConvert.ByteToChar(65));
            // A lone 0x80 is not valid UTF-8, so it becomes the replacement character.
            Assert.Equal('\uFFFD', ByteConvert.ByteToChar(0x80));
        }

        [Fact]
        public void GlobalsHelpers()
        {
            // Null entries among the arguments are skipped; a15 is passed by name to fill a late
            // optional slot.
            Assert.Equal(new[] { "a", "c", "o" }, Globals.CreateStringList("a", null, "c", a15: "o"));
            // A lone null first argument still yields a one-element array holding null.
            Assert.Equal(new string[] { null }, Globals.CreateStringList(null));

            Assert.Equal(Color.DodgerBlue, Globals.StringToColor("blue"));
            Assert.Equal(Color.Wheat, Globals.StringToColor("tan"));
            // "Red" with a capital and null both give Black.
            Assert.Equal(Color.Black, Globals.StringToColor("Red"));
            Assert.Equal(Color.Black, Globals.StringToColor(null));

            // The results match the larger of the x and y differences: (3,5) gives 5, and (4,1)
            // gives 4.
            Assert.Equal(5, Globals.SquareDistance(0, 0, 3, 5));
            Assert.Equal(4, Globals.SquareDistance(7, 1, 3, 2));
            // Distance2D is Euclidean: differences 3 and 4 give 5, compared to 10 decimal places.
            Assert.Equal(5.0, Globals.Distance2D(1, 1, 4, 5), 10);
        }

        [Fact]
        public void IsPrintableCharTranslatesLettersAndDigits()
        {
            KeyboardState plain = new KeyboardState();
            KeyboardState shifted = new KeyboardState(Keys.RightShift);
            char c;
            Assert.True(Globals.IsPrintableChar(plain, Keys.Q, out c));
            Assert.Equal('q', c);
            Assert.True(Globals.IsPrintableChar(shifted, Keys.Q, out c));
            Assert.Equal('Q', c);
            Assert.True(Globals.IsPrintableChar(new KeyboardState(Keys.LeftShift), Keys.A, out c));
            Assert.Equal('A', c);
            // Shift does not change digit keys: D7 still gives '7'.
            Assert.True(Globals.IsPrintableChar(shifted, Keys.D7, out c));
            Assert.Equal('7', c);
            // Numpad digits and space are refused, and c is set to ' ' when refused.
            Assert.False(Globals.IsPrintableChar(plain, Keys.NumPad7, out c));
            Assert.Equal(' ', c);
            Assert.False(Globals.IsPrintableChar(plain, Keys.Space, out c));
        }

        [Fact]
        public void IdLibraryErrorsAndUtf8Writer()
        {
            // Only SUCCESS counts as no error.
            Assert.False(IdLibrary.AnyIdError(IdLibrary.TriResult.SUCCESS));
            Assert.True(IdLibrary.AnyIdError(IdLibrary.TriResult.NOTFOUND));
            Assert.True(IdLibrary.AnyIdError(IdLibrary.TriResult.FAIL));

            StringWriter writer = new IdLibrary.Utf8StringWriter();
            new XmlSerializer(typeof(SpriteSheetItem)).Serialize(writer, new SpriteSheetItem("a", new Rectangle(1, 2, 3, 4)));
            // The declaration says utf-8, not the utf-16 a plain StringWriter would give.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", writer.ToString());
        }

        static MouseState Mouse(int aX, int aY, ButtonState aLeft, ButtonState aRight = ButtonState.Released, ButtonState aMiddle = ButtonState.Released)
        {
            // MouseState takes x, y, scroll, left, middle, right, then the two extra buttons, so
            // the helper reorders its right and middle arguments.
            return new MouseState(aX, aY, 0, aLeft, aMiddle, aRight, ButtonState.Released, ButtonState.Released);
        }

        [Fact]
        public void MouseClicksCountOnlyThePressEdge()
        {
            ButtonState up = ButtonState.Released, down = ButtonState.Pressed;
            // A click is the first state pressed and the second released, for the left or the
            // right button; a held or released button is not a click.
            Assert.True(ScUtility.MouseWasClicked(Mouse(1, 1, down), Mouse(1, 1, up)));
            Assert.True(ScUtility.MouseWasClicked(Mouse(1, 1, up, down), Mouse(1, 1, up)));
            Assert.False(ScUtility.MouseWasClicked(Mouse(1, 1, down), Mouse(1, 1, down)));
            Assert.False(ScUtility.MouseWasClicked(Mouse(1, 1, up), Mouse(1, 1, down)));
        }

        [Fact]
        public void MouseStateChangedIgnoresTheMiddleButton()
        {
            ButtonState up = ButtonState.Released, down = ButtonState.Pressed;
            Assert.False(ScUtility.MouseStateChanged(Mouse(1, 1, up), Mouse(1, 1, up)));
            Assert.True(ScUtility.MouseStateChanged(Mouse(1, 2, up), Mouse(1, 1, up)));
            Assert.True(ScUtility.MouseStateChanged(Mouse(2, 1, up), Mouse(1, 1, up)));
            Assert.True(ScUtility.MouseStateChanged(Mouse(1, 1, up, down), Mouse(1, 1, up)));
            Assert.True(ScUtility.MouseStateChanged(Mouse(1, 1, down), Mouse(1, 1, up)));
            // Position and left or right button changes count, but a middle button change alone
            // does not.
            Assert.False(ScUtility.MouseStateChanged(Mouse(1, 1, up, up, down), Mouse(1, 1, up)));
        }
    }
}
