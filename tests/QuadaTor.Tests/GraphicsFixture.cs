using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace MidaRo.QuadaTor.Tests
{
    /// <summary>
    /// A MonoGame Game whose GraphicsDeviceManager makes a real GraphicsDevice (under Xvfb here).
    /// Every test that uses the device is in the "Graphics" collection, so the GL calls come from
    /// the thread that made it.
    /// </summary>
    public class GraphicsFixture : IDisposable
    {
        public Game TheGame { get; private set; }
        public GraphicsDevice Device { get; private set; }
        public SpriteBatch Batch { get; private set; }

        public GraphicsFixture()
        {
            TheGame = new Game();
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(TheGame);
            graphics.ApplyChanges();
            Device = graphics.GraphicsDevice;
            Batch = new SpriteBatch(Device);
        }

        public Texture2D Solid(Color aColor, int aWidth, int aHeight)
        {
            return MyGraphics.ColorToTexture(Batch, aColor, aWidth, aHeight);
        }

        /// <summary>Draws through aDraw into a cleared render target and reads it back.</summary>
        public Color[] Render(int aWidth, int aHeight, Action<SpriteBatch> aDraw)
        {
            using (RenderTarget2D target = new RenderTarget2D(Device, aWidth, aHeight))
            {
                Device.SetRenderTarget(target);
                Device.Clear(Color.Transparent);
                Batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp);
                aDraw(Batch);
                Batch.End();
                Device.SetRenderTarget(null);
                Color[] pixels = new Color[aWidth * aHeight];
                target.GetData(pixels);
                return pixels;
            }
        }

        public static Color At(Color[] aPixels, int aWidth, int aX, int aY)
        {
            return aPixels[aY * aWidth + aX];
        }

        /// <summary>
        /// A font of solid white blocks, each 6 pixels wide and 10 high, for the letters, digits
        /// and the caret.
        /// </summary>
        public SpriteFont BlockFont()
        {
            string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz|";
            List<Rectangle> glyphs = new List<Rectangle>();
            List<Rectangle> cropping = new List<Rectangle>();
            List<Vector3> kerning = new List<Vector3>();
            for (int i = 0; i < chars.Length; i++)
            {
                glyphs.Add(new Rectangle(0, 0, 6, 10));
                cropping.Add(new Rectangle(0, 0, 6, 10));
                kerning.Add(new Vector3(0, 6, 0));
            }
            return new SpriteFont(Solid(Color.White, 6, 10), glyphs, cropping, new List<char>(chars), 10, 0, kerning, null);
        }

        public void Dispose()
        {
            Batch.Dispose();
            TheGame.Dispose();
        }
    }

    [CollectionDefinition("Graphics")]
    public class GraphicsCollection : ICollectionFixture<GraphicsFixture>
    {
    }
}
