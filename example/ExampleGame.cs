/*
 * Runs a 640x400 game window that exercises the library's controls: a three-colour title, an
 * editable text box, a clickable percent bar and a sprite stepping through a four-frame strip.
 * Main points NLog at the console and runs the game. LoadContent builds the font and every texture
 * in memory through MyGraphics. Update turns this frame's mouse and keyboard state into clicks and
 * key presses by comparing it with the state kept from the previous frame, and it advances the
 * sprite every 250 ms. Draw clears the window to black and draws all four items in a single
 * SpriteBatch pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NLog;
using NLog.Config;
using NLog.Targets;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace MidaRo.QuadaTor.Example
{
    /// <summary>
    /// A short game that uses the library as its callers do: a title, a text box, a percent bar and
    /// a sprite that steps through the frames of its sheet.
    /// </summary>
    public class ExampleGame : Game
    {
        /// <summary>
        /// Prefix put in front of every log message this class writes, so each line names its
        /// source.
        /// </summary>
        public static string CLASS_NAME = typeof(ExampleGame).Name;
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private GraphicsDeviceManager mGraphics;
        private SpriteBatch mSpriteBatch;
        private MultiColorString mTitle;
        private MyTextBox mTextBox;
        private MyPercentBar mPercentBar;
        private GmMultiSprite mSprite;
        /// <summary>
        /// Input from the previous Update; comparing against it lets a click or key count once per
        /// press rather than on every frame it is held.
        /// </summary>
        private MouseState mMousePrevious;
        private KeyboardState mKeysPrevious;
        /// <summary>
        /// Milliseconds gathered since the sprite last changed frame; Update resets it to 0 once it
        /// reaches 250.
        /// </summary>
        private double mFrameMs;

        public ExampleGame()
        {
            mGraphics = new GraphicsDeviceManager(this);
            // The back buffer matches the 640x400 textures that LoadContent makes for the
            // controls.
            mGraphics.PreferredBackBufferWidth = 640;
            mGraphics.PreferredBackBufferHeight = 400;
            IsMouseVisible = true;
        }

        public static void Main()
        {
            LoggingConfiguration config = new LoggingConfiguration();
            // The one rule sends Info through Fatal from every logger to the console, so the Info
            // messages written in LoadContent and Update are printed.
            config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, new ConsoleTarget("console"));
            LogManager.Configuration = config;
            Log.WriteLine(CLASS_NAME + ".Main: example started");
            // Run returns when the window closes, and the using block then disposes the game.
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }

        protected override void LoadContent()
        {
            mSpriteBatch = new SpriteBatch(GraphicsDevice);
            SpriteFont font = BuildFont(mSpriteBatch, "DejaVu Sans", 18);

            mTitle = new MultiColorString(new Vector2(20, 20), "QuadaTor example", Color.Red, Color.White, Color.Blue, font);

            // The controls draw their textures with the screen area as the source, so each texture
            // covers the whole window.
            mTextBox = new MyTextBox(MyGraphics.ColorToTexture(mSpriteBatch, Color.DarkSlateGray, 640, 400),
                MyGraphics.ColorToTexture(mSpriteBatch, Color.White, 640, 400),
                new Rectangle(20, 90, 300, 36), "", Color.Black, font, 20);
            // The bar starts at 30 percent. Going by the tests, its four textures are the border,
            // the used part, the remaining part and the whole bar when disabled.
            mPercentBar = new MyPercentBar(new Rectangle(20, 160, 300, 30), 30,
                MyGraphics.ColorToTexture(mSpriteBatch, Color.DarkSlateGray, 640, 400),
                MyGraphics.ColorToTexture(mSpriteBatch, Color.LimeGreen, 640, 400),
                MyGraphics.ColorToTexture(mSpriteBatch, Color.LightGray, 640, 400),
                MyGraphics.ColorToTexture(mSpriteBatch, Color.Gray, 640, 400));

            // Four 64x64 frames side by side, an orange block in a different corner of each.
            Texture2D strip = MyGraphics.ColorToTexture(mSpriteBatch, Color.Navy, 256, 64);
            Texture2D block = MyGraphics.ColorToTexture(mSpriteBatch, Color.Orange, 24, 24);
            // (x, y) pairs, one per frame: (8,8), (32,8), (32,32), (8,32). Frame i adds i*64 to x,
            // so frame 2 puts the 24x24 block at (160,32), which stays inside that frame's 64x64
            // cell.
            int[] corners = { 8, 8, 32, 8, 32, 32, 8, 32 };
            for (int i = 0; i < 4; i++)
            {
                MyGraphics.PlaceOntoImage(strip, block, i * 64 + corners[i * 2], corners[i * 2 + 1]);
            }
            // The frame rectangles come from herostrip.xml in the application's base directory,
            // not from the strip built above.
            mSprite = new GmMultiSprite(new Vector2(480, 175), true, strip, "hero",
                Path.Combine(AppContext.BaseDirectory, "herostrip.xml"));
            // Both calls write the loaded object's state at Info, which passes the console rule
            // set in Main.
            mSprite.Logit(NLog.LogLevel.Info, "", CLASS_NAME + ".LoadContent: sprite");
            mPercentBar.LogitL("", CLASS_NAME + ".LoadContent: bar", NLog.LogLevel.Info);
        }

        /// <summary>
        /// Builds a SpriteFont from the printable ASCII glyphs of a system TrueType font, drawn
        /// with System.Drawing in white onto one row of equal cells.
        /// </summary>
        private static SpriteFont BuildFont(SpriteBatch aSpriteBatch, string aFamily, int aPixels)
        {
            // The printable ASCII range from space to tilde, 95 characters in all.
            List<char> chars = new List<char>();
            for (char c = ' '; c <= '~'; c++) { chars.Add(c); }
            // At 18 pixels each cell is 36x27, so the strip is 95*36 = 3420 pixels wide and 27
            // high.
            int cellW = aPixels * 2, cellH = aPixels * 3 / 2;
            List<Rectangle> glyphs = new List<Rectangle>();
            List<Rectangle> cropping = new List<Rectangle>();
            List<Vector3> kerning = new List<Vector3>();
            // One colour per pixel of the whole strip, stored row by row, as GenerateTexture
            // receives it.
            Color[] pixels = new Color[chars.Count * cellW * cellH];
            using (Font font = new Font(aFamily, aPixels, GraphicsUnit.Pixel))
            using (Bitmap bmp = new Bitmap(chars.Count * cellW, cellH))
            using (Graphics g = Graphics.FromImage(bmp))
            using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
            {
                // Without this flag the typographic format measures a lone space as zero wide, and
                // spaces would take no room.
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                for (int i = 0; i < chars.Count; i++)
                {
                    g.DrawString(chars[i].ToString(), font, Brushes.White, i * cellW, 0, format);
                    // Rounded up, so a glyph is never clipped by a fraction of a pixel.
                    int width = (int)Math.Ceiling(g.MeasureString(chars[i].ToString(), font, PointF.Empty, format).Width);
                    // The source rectangle starts at the left of the cell and is only as wide as
                    // the glyph measured.
                    glyphs.Add(new Rectangle(i * cellW, 0, width, cellH));
                    cropping.Add(new Rectangle(0, 0, width, cellH));
                    // Kerning is (left bearing, width, right bearing), so each character advances
                    // by its width plus one pixel of gap.
                    kerning.Add(new Vector3(0, width, 1));
                }
                for (int y = 0; y < cellH; y++)
                {
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        // SpriteBatch blends premultiplied alpha, so white keeps the glyph's alpha in
                        // every channel.
                        byte alpha = bmp.GetPixel(x, y).A;
                        // Pixels are read and stored with the same y * width + x layout.
                        pixels[y * bmp.Width + x] = new Color(alpha, alpha, alpha, alpha);
                    }
                }
            }
            Texture2D texture = MyGraphics.GenerateTexture(aSpriteBatch, chars.Count * cellW, cellH, pixels);
            // Line spacing is the cell height. Any character outside the list is drawn as '?'.
            return new SpriteFont(texture, glyphs, cropping, chars, cellH, 0, kerning, '?');
        }

        protected override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            MouseState mouse = Mouse.GetState();
            if (keys.IsKeyDown(Keys.Escape))
            {
                Exit();
            }

            // Each click first deselects the text box, so clicking anywhere else ends editing; a
            // click inside selects it again through HandleMouseClick.
            if (ScUtility.MouseWasClicked(mouse, mMousePrevious))
            {
                mTextBox.SetSelected(false);
                if (mTextBox.LocInBox(mouse.X, mouse.Y))
                {
                    // IndexOfMouse turns the click position into the caret index between
                    // characters.
                    mTextBox.HandleMouseClick(mTextBox.IndexOfMouse(mouse.X, mouse.Y));
                }
                // The bar is tested on its own and is not an else branch, so one click is offered
                // to both controls.
                if (mPercentBar.LocInPercentBox(mouse.X, mouse.Y))
                {
                    mPercentBar.HandleMouseClick(mouse.X, mouse.Y);
                    logger.Info(CLASS_NAME + ".Update: bar set to " + mPercentBar.PercentUsed + "%");
                }
            }
            // Only keys that were up in the previous frame are passed on, so holding a key types
            // it once.
            foreach (Keys key in keys.GetPressedKeys())
            {
                if (!mKeysPrevious.IsKeyDown(key))
                {
                    mTextBox.HandlePressedKey(keys, key);
                }
            }
            // These must be saved after the checks above; saving them earlier would make the
            // current and previous states equal and hide every click and key press.
            mMousePrevious = mouse;
            mKeysPrevious = keys;

            mFrameMs += gameTime.ElapsedGameTime.TotalMilliseconds;
            // One frame per 250 ms is four frames a second. Resetting to 0 drops any overshoot, so
            // each step comes at least 250 ms after the previous one.
            if (mFrameMs >= 250)
            {
                mFrameMs = 0;
                mSprite.IncrIdx();
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // In the default sort mode items are drawn in call order, so the sprite is drawn last
            // and lands on top of the others.
            mSpriteBatch.Begin();
            mTitle.Draw(gameTime, mSpriteBatch);
            mTextBox.Draw(gameTime, mSpriteBatch);
            mPercentBar.Draw(gameTime, mSpriteBatch);
            mSprite.Draw(mSpriteBatch);
            mSpriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
