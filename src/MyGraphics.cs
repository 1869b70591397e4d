/*
 * Helpers for two image kinds: MonoGame/XNA Texture2D pixel work, and System.Drawing Image
 * cropping and resizing. The texture helpers read pixels with GetData into a Color array in
 * row-major order (index y*width+x) and change the array. They then write it back with SetData, to
 * a new texture or, in PlaceOntoImage, to the bottom texture itself. The drawing helpers issue
 * SpriteBatch.Draw calls using one shared white 1x1 texture tinted per call, so the batch must be
 * between Begin and End. Bad PlaceOntoImage input is reported as an NLog warning and returns null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using NLog;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace MidaRo.QuadaTor
{
    public static class MyGraphics
    {

        /// <summary>
        /// Prefix for this class's log messages.
        /// </summary>
        public static String CLASS_NAME = typeof(MyGraphics).ToString();

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Fills aPixels with the whole texture row by row and reports its size. It returns true on
        /// every path that finishes; exceptions from GetData reach the caller.
        /// </summary>
        public static bool GetPixels(Texture2D image, out Color[] aPixels,
                                            out int aWidth, out int aHeight)
        {
            aWidth = image.Width;
            aHeight = image.Height;
            Rectangle bounds = new Rectangle(0, 0, image.Width, image.Height);
            aPixels = new Color[bounds.Width * bounds.Height];
            image.GetData<Color>(0, bounds, aPixels, 0, aPixels.Length);
            return true;
        }

        /// <summary>
        /// Splits a System.Drawing colour into its four byte channels.
        /// </summary>
        public static void GetRgb(System.Drawing.Color aPixel, out byte aRed, out byte aGreen, out byte aBlue, out byte aAlpha)
        {
            aRed = aPixel.R;
            aGreen = aPixel.G;
            aBlue = aPixel.B;
            aAlpha = aPixel.A;
        }

        /// <summary>
        /// Full copy into a new texture on the same GraphicsDevice, so the result can be changed
        /// without touching the source. A null input gives null.
        /// </summary>
        public static Texture2D CopyTexture2D(Texture2D image)
        {
            if (image == null)
            {
                return null;
            }
            Rectangle bounds = new Rectangle(0, 0, image.Width, image.Height);
            Texture2D newTx = new Texture2D(image.GraphicsDevice, bounds.Width, bounds.Height);
            Color[] pixels = new Color[newTx.Width * newTx.Height];
            image.GetData<Color>(0, bounds, pixels, 0, pixels.Length);
            newTx.SetData<Color>(pixels);
            return newTx;
        }

        /// <summary>
        /// The new texture is sized to source, and its pixel (0,0) is the pixel at source's
        /// top-left corner.
        /// </summary>
        public static Texture2D CopyTexture2D(Texture2D image, Rectangle source)
        {
            Texture2D newTx = new Texture2D(image.GraphicsDevice, source.Width, source.Height);
            Color[] pixels = new Color[newTx.Width * newTx.Height];
            image.GetData<Color>(0, source, pixels, 0, pixels.Length);
            newTx.SetData<Color>(pixels);
            return newTx;
        }

        /// <summary>
        /// Each pixel is compared, by exact colour including alpha, with aFromColor in list order.
        /// The first match j is replaced by aToColor[j]. A from-colour with no partner at the same
        /// index is passed over and the search goes on. Example: from [Red, Blue] and to [Green]
        /// turns red into green and leaves blue as it is.
        /// </summary>
        public static Texture2D CopyTexture2D(Texture2D image, Rectangle source, List<Color> aFromColor, List<Color> aToColor)
        {
            Texture2D newTx = new Texture2D(image.GraphicsDevice, source.Width, source.Height);
            Color[] pixels = new Color[newTx.Width * newTx.Height];
            image.GetData<Color>(0, source, pixels, 0, pixels.Length);
            for (int i = 0; i < pixels.Length; i++)
            {
                Color px = pixels[i];
                for (int j = 0; j < aFromColor.Count; j++)
                {
                    if (px == aFromColor[j] && j < aToColor.Count)
                    {
                        pixels[i] = aToColor[j];
                        break;
                    }
                }
            }
            newTx.SetData<Color>(pixels);
            return newTx;
        }

        /// <summary>
        /// Nearest-neighbour upscale: each source pixel becomes an aMult by aMult block. Example: a
        /// 2x1 source with aMult 3 gives a 6x3 texture. Source pixel (1,0) fills dest x 3..5 and y
        /// 0..2, at index v*6 + (3+u).
        /// </summary>
        public static Texture2D CopyTexture2D(Texture2D image, Rectangle source, int aMult)
        {
            Texture2D newTx = new Texture2D(image.GraphicsDevice, source.Width*aMult, source.Height * aMult);
            Color[] src = new Color[source.Width * source.Height];
            Color[] dest = new Color[newTx.Width * newTx.Height];

            image.GetData<Color>(0, source, src, 0, src.Length);

            // Multiply...
            for (int y = 0; y < source.Height; y++)
            {
                for (int x = 0; x < source.Width; x++)
                {
                    for (int u = 0; u < aMult; u++)
                    {
                        for (int v = 0; v < aMult; v++)
                        {
                            dest[(y * aMult + v) * newTx.Width + (x * aMult + u)] = src[(y * source.Width + x)];
                        }
                    }
                }
            }
            newTx.SetData<Color>(dest);
            return newTx;
        }

        /// <summary>
        /// Copies the image into a temporary Bitmap and takes the crop with Clone. The temporary
        /// copy is disposed when the method returns.
        /// </summary>
        public static Image cropImage(Image img, System.Drawing.Rectangle cropArea)
        {
            using Bitmap bmpImage = new Bitmap(img);
            Bitmap bmpCrop = bmpImage.Clone(cropArea, bmpImage.PixelFormat);
            return bmpCrop;
        }

        /// <summary>
        /// Keeps the aspect ratio by scaling with the smaller of the width and height ratios, so
        /// the result fits inside size. Example: 400x200 into 100x100 gives ratios 0.25 and 0.5, so
        /// 0.25 is used and the result is 100x50. The casts to int truncate.
        /// </summary>
        public static Image resizeImage(Image imgToResize, Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)size.Width / (float)sourceWidth);
            nPercentH = ((float)size.Height / (float)sourceHeight);

            if (nPercentH < nPercentW)
            {
                nPercent = nPercentH;
            }
            else
            {
                nPercent = nPercentW;
            }

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return b;
        }

        /// <summary>
        /// Stretches to exactly newWidth by newHeight, ignoring the aspect ratio.
        /// </summary>
        public static Image simpleResize(Image srcImage, int newWidth, int newHeight)
        {
            var newImage = new Bitmap(newWidth, newHeight);
            using (var gr = Graphics.FromImage(newImage))
            {
                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gr.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                gr.DrawImage(srcImage, new System.Drawing.Rectangle(0, 0, newWidth, newHeight));
            }
            return newImage;
        }

        /// <summary>
        /// Stretches to an exact size and keeps the source's DPI. SourceCopy writes pixels instead
        /// of blending them with the blank target.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            var destRect = new System.Drawing.Rectangle(0, 0, width, height);
            var destImage = new Bitmap(width, height);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // TileFlipXY mirrors the image beyond its edges during sampling, so bicubic
                    // filtering at the border reads mirrored pixels instead of empty ones.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            return destImage;
        }

        /// <summary>
        /// Relies on the Bitmap constructor's default scaling, again ignoring the aspect ratio.
        /// </summary>
        public static Image BasicResizeImage(Image imgToResize, Size size)
        {
            Bitmap newImage = new Bitmap(imgToResize, size);
            return newImage;
        }

        /// <summary>
        /// Changes aBottom in place and returns it. Overlay pixels with alpha 0 are skipped. Any
        /// other pixel overwrites the bottom pixel without blending.
        /// </summary>
        public static Texture2D PlaceOntoImage(Texture2D aBottom, Texture2D aOverlay, int aXoff, int aYoff)
        {
            if (aBottom == null || aOverlay == null)
            {
                logger.Warn(CLASS_NAME + ".PlaceOntoImage: Bottom or overlay is null!");
                return null;
            }
            // The overlay plus its offset must fit. Example: with a bottom 10 wide and an overlay
            // 4 wide, xoff 6 reaches 10 and is allowed, while xoff 7 reaches 11 and returns null.
            if (aBottom.Width < aOverlay.Width + aXoff || aBottom.Height < aOverlay.Height + aYoff)
            {
                logger.Warn(CLASS_NAME + ".PlaceOntoImage: Overlay+offset exceeds bottom!");
                return null;
            }
            Rectangle bounds1 = new Rectangle(0, 0, aBottom.Width, aBottom.Height);
            Rectangle bounds2 = new Rectangle(0, 0, aOverlay.Width, aOverlay.Height);
            Color[] px1 = new Color[aBottom.Width * aBottom.Height];
            Color[] px2 = new Color[aOverlay.Width * aOverlay.Height];
            int x;
            aBottom.GetData<Color>(0, bounds1, px1, 0, px1.Length);
            aOverlay.GetData<Color>(0, bounds2, px2, 0, px2.Length);
            for (int y = 0; y < aOverlay.Height; ++y)
            {
                for (x = 0; x < aOverlay.Width; ++x)
                {
                    Color pxNew = px2[y * aOverlay.Width + x];
                    if (pxNew.A != 0)
                    {
                        px1[(y + aYoff) * aBottom.Width + (x + aXoff)] = pxNew;
                    }
                }
            }
            aBottom.SetData<Color>(px1);
            return aBottom;
        }


        /// <summary>
        /// Reversing the whole row-major array turns the image 180 degrees, flipping both axes.
        /// Example: in a 3x2 texture, index 0 (top-left) moves to index 5 (bottom-right). A new
        /// texture is returned and the input is unchanged.
        /// </summary>
        public static Texture2D FlipImage(Texture2D aTx)
        {
            int i;
            int len = aTx.Width * aTx.Height;
            Rectangle bounds1 = new Rectangle(0, 0, aTx.Width, aTx.Height);
            Color[] pxOld = new Color[len];
            aTx.GetData<Color>(0, bounds1, pxOld, 0, pxOld.Length);
            Color[] pxNew = new Color[len];
            for (i=0;i<len;i++)
            {
                pxNew[len - 1 - i] = pxOld[i];
            }

            Texture2D txNew = new Texture2D(aTx.GraphicsDevice, aTx.Width, aTx.Height);
            txNew.SetData<Color>(pxNew);
            return txNew;
        }

        /// <summary>
        /// A shared white 1x1 texture, tinted to the colour at each draw, so the line and rectangle
        /// helpers make no texture per call. It is made again for another GraphicsDevice.
        /// </summary>
        private static Texture2D mWhitePixel;

        /// <summary>
        /// Makes the texture lazily, and again whenever the cached one belongs to another device.
        /// </summary>
        private static Texture2D WhitePixel(GraphicsDevice aDevice)
        {
            if (mWhitePixel == null || mWhitePixel.GraphicsDevice != aDevice)
            {
                mWhitePixel = new Texture2D(aDevice, 1, 1);
                mWhitePixel.SetData<Color>(new Color[] { Color.White });
            }
            return mWhitePixel;
        }

        /// <summary>
        /// Stretches the shared 1x1 texture to aLen by 1 pixels. It rotates about the start point
        /// (aX, aY).
        /// </summary>
        public static void DrawAngledLine(SpriteBatch aSpriteBatch, Color aColor, int aX, int aY, int aLen, float aRotation)
        {
            Texture2D tx = WhitePixel(aSpriteBatch.GraphicsDevice);
            aSpriteBatch.Draw(tx, new Rectangle(aX, aY, aLen, 1), new Rectangle?(), aColor, aRotation, new Vector2(0.0f, 0.0f), SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Draws four filled bars inside the box: top, left, right and bottom, each aThickness
        /// thick. Example: at (0,0), 10x6 with thickness 2, the bars are (0,0,10,2), (0,0,2,6),
        /// (8,0,2,6) and (0,4,10,2). Each bar turns about its own top-left corner.
        /// </summary>
        public static void DrawRectangle(SpriteBatch aSpriteBatch, Color aColor, 
            int aX, int aY, int aWidth, int aHeight, int aThickness, float aRotation)
        {
            Texture2D tx = WhitePixel(aSpriteBatch.GraphicsDevice);
            aSpriteBatch.Draw(tx, new Rectangle(aX, aY, aWidth, aThickness), new Rectangle?(), aColor, aRotation, new Vector2(0.0f, 0.0f), SpriteEffects.None, 0.0f);
            aSpriteBatch.Draw(tx, new Rectangle(aX, aY, aThickness, aHeight), new Rectangle?(), aColor, aRotation, new Vector2(0.0f, 0.0f), SpriteEffects.None, 0.0f);
            aSpriteBatch.Draw(tx, new Rectangle(aX+aWidth-aThickness, aY, aThickness, aHeight), new Rectangle?(), aColor, aRotation, new Vector2(0.0f, 0.0f), SpriteEffects.None, 0.0f);
            aSpriteBatch.Draw(tx, new Rectangle(aX, aY + aHeight - aThickness, aWidth, aThickness), new Rectangle?(), aColor, aRotation, new Vector2(0.0f, 0.0f), SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Makes a new 1x1 texture on each call, owned by the caller.
        /// </summary>
        public static Texture2D ColorToTexture(SpriteBatch aSpriteBatch, Color aColor)
        {
            Texture2D tx = new Texture2D(aSpriteBatch.GraphicsDevice, 1, 1);
            tx.SetData<Color>(new Color[] { aColor });
            return tx;
        }

        public static Texture2D ColorToTexture(SpriteBatch aSpriteBatch, Color aColor, int xDim, int yDim)
        {
            // Each side is capped at 4000 pixels before the texture and its fill array are made.
            if (xDim > 4000) xDim = 4000;
            if (yDim > 4000) yDim = 4000;

            Texture2D tx = new Texture2D(aSpriteBatch.GraphicsDevice, xDim, yDim);
            Color[] colorArray = new Color[xDim * yDim];
            for (int i=0;i<colorArray.Length;i++)
            {
                colorArray[i] = aColor;
            }
            tx.SetData<Color>(colorArray);
            return tx;
        }

        /// <summary>
        /// The origin is the texture's centre in source pixels, so (aX, aY) is where that centre
        /// lands and the rotation turns about it.
        /// </summary>
        public static void DrawAngledTexture(SpriteBatch aSpriteBatch, Texture2D aTexture, int aX, int aY, int aWidth, int aHeight, float aRotation)
        {
            aSpriteBatch.Draw(aTexture, new Rectangle(aX, aY, aWidth, aHeight), new Rectangle?(), Color.White, aRotation, new Vector2(aTexture.Width/2, aTexture.Height/2), SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// aColorArray should hold aWidth*aHeight colours in row-major order to fill the texture.
        /// </summary>
        public static Texture2D GenerateTexture(SpriteBatch aSpriteBatch, int aWidth, int aHeight, Color [] aColorArray)
        {
            Texture2D tx = new Texture2D(aSpriteBatch.GraphicsDevice, aWidth, aHeight);
            tx.SetData<Color>(aColorArray);
            return tx;
        }
    }
}
