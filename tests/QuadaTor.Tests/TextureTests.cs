/*
 * Tests the MyGraphics texture helpers, TextureItem and TextureList, and the System.Drawing image
 * resizers. Pixels reads a texture back through MyGraphics.GetPixels and the other tests compare
 * whole arrays or single pixels against it. FourPixels gives a 2x2 texture with one transparent
 * pixel, used to check copying, recolouring, scaling, flipping and pasting. WriteXnb writes a
 * minimal uncompressed XNB file, so a real ContentManager can load a texture without a built
 * content project. One test reads a private GraphicsDevice field by reflection to count graphics
 * resources created during drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace MidaRo.QuadaTor.Tests
{
    [Collection("Graphics")]
    public class TextureTests
    {
        GraphicsFixture mGfx;
        /// <summary>
        /// Row-major 2x2: red, blue on the top row, green, transparent on the bottom.
        /// </summary>
        static readonly Color[] Four = { Color.Red, Color.Blue, Color.Green, Color.Transparent };

        public TextureTests(GraphicsFixture aGfx)
        {
            mGfx = aGfx;
        }

        Texture2D FourPixels()
        {
            // The shared array is cloned so GenerateTexture gets its own copy of the pixel data.
            return MyGraphics.GenerateTexture(mGfx.Batch, 2, 2, (Color[])Four.Clone());
        }

        static Color[] Pixels(Texture2D aTx)
        {
            Color[] pixels;
            int width, height;
            Assert.True(MyGraphics.GetPixels(aTx, out pixels, out width, out height));
            // Only the product is checked, so the reported width and height must cover exactly the
            // texture's pixel count.
            Assert.Equal(aTx.Width * aTx.Height, width * height);
            return pixels;
        }

        /// <summary>Writes a Color texture as a DesktopGL .xnb file (version 5, no compression).</summary>
        static void WriteXnb(string aPath, int aWidth, int aHeight, Color aColor)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body, Encoding.UTF8);
            // Body layout: one type reader, its name, reader version 0, then zero shared
            // resources.
            w.Write7BitEncodedInt(1);
            w.Write("Microsoft.Xna.Framework.Content.Texture2DReader");
            w.Write(0);
            w.Write7BitEncodedInt(0);
            // Object type id 1 refers to the first reader in the list; id 0 would mean a null
            // object.
            w.Write7BitEncodedInt(1);
            w.Write((int)SurfaceFormat.Color);
            w.Write(aWidth);
            w.Write(aHeight);
            // One mip level, followed by its size in bytes (4 per Color pixel) and the packed
            // pixels.
            w.Write(1);
            w.Write(aWidth * aHeight * 4);
            for (int i = 0; i < aWidth * aHeight; i++)
                w.Write(aColor.PackedValue);
            w.Flush();

            Directory.CreateDirectory(Path.GetDirectoryName(aPath));
            using (BinaryWriter file = new BinaryWriter(File.Create(aPath)))
            {
                file.Write(Encoding.ASCII.GetBytes("XNBd"));
                // Format version 5, then flag byte 0, meaning no compression.
                file.Write((byte)5);
                file.Write((byte)0);
                // The size covers the whole file: the 10 header bytes (4 magic, version, flags,
                // 4-byte size) plus the body.
                file.Write((uint)(10 + body.Length));
                file.Write(body.ToArray());
            }
        }

        [Fact]
        public void TextureItemLoadsThroughAContentManagerOrFallsBack()
        {
            string root = Path.Combine(Path.GetTempPath(), "quadator-" + Guid.NewGuid());
            WriteXnb(Path.Combine(root, "tx", "hero.xnb"), 3, 2, Color.Orange);
            ContentManager content = new ContentManager(mGfx.TheGame.Services, root);
            Texture2D fallback = mGfx.Solid(Color.Pink, 1, 1);

            // The asset is loaded as tx/hero under the temporary root, from the 3x2 orange file
            // written above.
            TextureItem hero = new TextureItem(content, "tx", "hero", fallback);
            Assert.Equal(3, hero.TextureValue.Width);
            Assert.Equal(2, hero.TextureValue.Height);
            Assert.All(Pixels(hero.TextureValue), c => Assert.Equal(Color.Orange, c));
            // The copy constructor shares the same Texture2D instance rather than a new one.
            Assert.Same(hero.TextureValue, new TextureItem(hero).TextureValue);
            Assert.Equal("hero", new TextureItem().FromXML(hero.ToXML()).ContentName);

            // A missing asset, or a null manager with an empty name, yields the fallback texture
            // itself.
            Assert.Same(fallback, new TextureItem(content, "tx", "missing", fallback).TextureValue);
            Assert.Same(fallback, new TextureItem(null, "tx", "", fallback).TextureValue);
        }

        [Fact]
        public void TextureListFindsTexturesByName()
        {
            Texture2D hero = mGfx.Solid(Color.Red, 1, 1), error = mGfx.Solid(Color.Black, 1, 1);
            TextureList list = new TextureList();
            list.AddItem(new TextureItem(null, "zed", null));
            list.AddItem(new TextureItem(hero, "Hero", null));
            // Lookup by GetTexture2D ignores case: "hERO" finds "Hero".
            Assert.Same(hero, list.GetTexture2D("hERO"));
            Assert.Null(list.GetTexture2D("ghost"));
            Assert.Null(list.GetTexture2D(""));
            // The default is the hero item, not the first-added zed item.
            Assert.Same(hero, list.GetDefault().TextureValue);
            Assert.Null(new TextureList().GetDefault());

            list.AddItem(new TextureItem(error, "error", null));
            // Once an item named "error" exists, unknown names return its texture instead of null.
            Assert.Same(error, list.GetTexture2D("ghost"));
            // FindContentName, unlike GetTexture2D, is case-sensitive and returns the insertion
            // index.
            Assert.Equal(1, list.FindContentName("Hero"));
            Assert.Equal(-1, list.FindContentName("hero"));

            list.SortAscend();
            // The sort ignores case; an ordinal sort would put "Hero" before "error".
            Assert.Equal(new[] { "error", "Hero", "zed" }, new[] { list.GetItem(0).ContentName, list.GetItem(1).ContentName, list.GetItem(2).ContentName });
            TextureList copy = new TextureList(list);
            Assert.True(copy.RemoveAt(0));
            // Removing "error" from the copy affects only the copy: there "ghost" is null again,
            // and the original still holds 3 items.
            Assert.Null(copy.GetTexture2D("ghost"));
            Assert.Equal(3, list.GetCount());
            Assert.NotNull(new TextureList().FromXML(list.ToXML()));
        }

        [Fact]
        public void CopyTexture2DRecoloursCopiesRegionsAndUpscales()
        {
            Texture2D tx = FourPixels();
            Assert.Null(MyGraphics.CopyTexture2D(null));
            Assert.Equal(Four, Pixels(MyGraphics.CopyTexture2D(tx)));
            // The 1x2 region at column 1 gives the right column: blue above transparent.
            Assert.Equal(new[] { Color.Blue, Color.Transparent }, Pixels(MyGraphics.CopyTexture2D(tx, new Rectangle(1, 0, 1, 2))));

            // Colours are mapped by position: red to yellow, green to blue; blue, third in the
            // source list, has no replacement and stays blue.
            Texture2D recoloured = MyGraphics.CopyTexture2D(tx, tx.Bounds,
                new List<Color> { Color.Red, Color.Green, Color.Blue }, new List<Color> { Color.Yellow, Color.Blue });
            Assert.Equal(new[] { Color.Yellow, Color.Blue, Color.Blue, Color.Transparent }, Pixels(recoloured));
            // The source texture is unchanged by the recoloured copy.
            Assert.Equal(Four, Pixels(tx));

            Texture2D big = MyGraphics.CopyTexture2D(tx, tx.Bounds, 2);
            Assert.Equal(4, big.Width);
            // At scale 2 the result is 4x4; row 1 (indices 4 to 7) repeats the doubled top row and
            // row 3 (12 to 15) the doubled bottom row.
            Assert.Equal(new[] { Color.Red, Color.Red, Color.Blue, Color.Blue }, Pixels(big)[4..8]);
            Assert.Equal(new[] { Color.Green, Color.Green, Color.Transparent, Color.Transparent }, Pixels(big)[12..16]);
        }

        [Fact]
        public void PlaceOntoImageSkipsTransparentPixelsAndRefusesWhatDoesNotFit()
        {
            Texture2D bottom = mGfx.Solid(Color.White, 3, 3);
            Texture2D overlay = FourPixels();
            // The overlay is pasted into the bottom texture in place and that same object is
            // returned.
            Assert.Same(bottom, MyGraphics.PlaceOntoImage(bottom, overlay, 1, 1));
            Color w = Color.White;
            // Overlay pixel (1,1) is transparent, so bottom pixel (2,2) stays white.
            Assert.Equal(new[] { w, w, w, w, Color.Red, Color.Blue, w, Color.Green, w }, Pixels(bottom));

            // At x 2 the 2-wide overlay would need column 3 of a 3-wide image, so nothing is
            // placed and null is returned; the next line is the vertical case.
            Assert.Null(MyGraphics.PlaceOntoImage(bottom, overlay, 2, 0));
            Assert.Null(MyGraphics.PlaceOntoImage(bottom, overlay, 0, 2));
            Assert.Null(MyGraphics.PlaceOntoImage(null, overlay, 0, 0));
        }

        [Fact]
        public void FlipAndMadeTextures()
        {
            // The whole pixel order is reversed, which turns the 2x2 by 180 degrees.
            Assert.Equal(new[] { Color.Transparent, Color.Green, Color.Blue, Color.Red }, Pixels(MyGraphics.FlipImage(FourPixels())));
            Assert.Equal(new[] { Color.Olive }, Pixels(MyGraphics.ColorToTexture(mGfx.Batch, Color.Olive)));
            Texture2D wide = MyGraphics.ColorToTexture(mGfx.Batch, Color.Olive, 5000, 2);
            // A requested width of 5000 comes back as 4000.
            Assert.Equal(4000, wide.Width);
            Assert.Equal(2, wide.Height);
            Assert.All(Pixels(wide), c => Assert.Equal(Color.Olive, c));
        }

        [Fact]
        public void RectangleAndLineDrawInTheirColourWithoutANewTextureEachCall()
        {
            // The device's private resource list is read to count graphics resources created
            // during the draw calls.
            List<WeakReference> resources = (List<WeakReference>)typeof(GraphicsDevice)
                .GetField("_resources", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mGfx.Device);
            int made = -1;
            Color[] px = mGfx.Render(40, 20, b =>
            {
                // This first call happens before counting, so any texture it creates once is
                // excluded; only the later calls must add none.
                MyGraphics.DrawRectangle(b, Color.Red, 2, 2, 10, 8, 2, 0f);
                int before = resources.Count;
                MyGraphics.DrawAngledLine(b, Color.Blue, 20, 5, 10, 0f);
                MyGraphics.DrawRectangle(b, Color.Red, 2, 2, 10, 8, 2, 0f);
                made = resources.Count - before;
            });
            Assert.Equal(0, made);
            Assert.Equal(Color.Red, GraphicsFixture.At(px, 40, 2, 2));
            // A 10x8 rectangle at (2,2) with thickness 2 ends at (11,9); (4,4) is just inside the
            // border and stays empty.
            Assert.Equal(Color.Red, GraphicsFixture.At(px, 40, 11, 9));
            Assert.Equal(Color.Transparent, GraphicsFixture.At(px, 40, 4, 4));
            // The line from (20,5) with length 10 at angle 0 covers columns 20 to 29.
            Assert.Equal(Color.Blue, GraphicsFixture.At(px, 40, 29, 5));
            Assert.Equal(Color.Transparent, GraphicsFixture.At(px, 40, 30, 5));
        }

        static Image HalfRedHalfBlue()
        {
            // The bitmap is saved to a temporary PNG and reopened with Image.FromFile.
            string file = Path.Combine(Path.GetTempPath(), "quadator-" + Guid.NewGuid() + ".png");
            using (Bitmap bmp = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.FillRectangle(Brushes.Red, 0, 0, 100, 100);
                g.FillRectangle(Brushes.Blue, 100, 0, 100, 100);
                bmp.Save(file, ImageFormat.Png);
            }
            return Image.FromFile(file);
        }

        [Fact]
        public void SystemDrawingResizersAndCrop()
        {
            Image img = HalfRedHalfBlue();
            // resizeImage keeps the 2:1 aspect ratio, so 200x100 fitted into 50x50 becomes 50x25.
            Assert.Equal(new Size(50, 25), MyGraphics.resizeImage(img, new Size(50, 50)).Size);
            Assert.Equal(new Size(30, 40), MyGraphics.simpleResize(img, 30, 40).Size);
            Bitmap resized = MyGraphics.ResizeImage(img, 20, 10);
            Assert.Equal(new Size(20, 10), resized.Size);
            // Column 2 falls in the red left half and column 17 in the blue right half of the
            // 20x10 result.
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), resized.GetPixel(2, 5).ToArgb());
            Assert.Equal(System.Drawing.Color.Blue.ToArgb(), resized.GetPixel(17, 5).ToArgb());
            Assert.Equal(new Size(7, 9), MyGraphics.BasicResizeImage(img, new Size(7, 9)).Size);

            Bitmap crop = (Bitmap)MyGraphics.cropImage(img, new System.Drawing.Rectangle(90, 5, 20, 30));
            Assert.Equal(new Size(20, 30), crop.Size);
            // The crop starts at x 90, so crop column 9 is source column 99 (red) and column 10 is
            // source column 100 (blue).
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), crop.GetPixel(9, 0).ToArgb());
            Assert.Equal(System.Drawing.Color.Blue.ToArgb(), crop.GetPixel(10, 29).ToArgb());
        }
    }
}
