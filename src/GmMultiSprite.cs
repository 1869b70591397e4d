using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using NLog;


namespace MidaRo.QuadaTor {


    /// <summary>
    /// A generalized game sprite definition. A sprite may constitute multiple images on the Screen on the players PC. Each image may have
    /// a different color, texture, shape, height, weight, and width. Each image will need its own image definition (i.e. a bitmap image of the
    /// sprite may then allow the player's portrayal of a sprite's texture, width and height).
    /// </summary>
    [Serializable]
    public class GmMultiSprite {
        public static string CLASS_NAME = typeof(GmMultiSprite).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Screen Area where this object will be drawn
        /// </summary>
        Rectangle mScreenArea;
        public Rectangle ScreenArea { get { return mScreenArea; } }
        public int Width { get { return mScreenArea.Width; } }
        public int Height { get { return mScreenArea.Height; } }

        /// <summary>
        /// Center of sprite location on screen
        /// </summary>
        protected Vector2 mCenterVector2;

        /// <summary>
        /// All images come from Texture2D object
        /// </summary>
        protected Texture2D mTx;
        [XmlIgnore]
        public Texture2D Tx { get { return this.mTx; } set { this.mTx = value; } }

        /// <summary>
        /// Name of the object (used when part of collection)
        /// </summary>
        protected string mName;

        /// <summary>
        /// Contains sketches of different orientations
        /// </summary>
        protected SpriteSheetList mSheet;
        public SpriteSheetList Sheet { get { return mSheet; } set { this.mSheet = value; } }

        /// <summary>
        /// Location in terms of center of sprite image
        /// </summary>
        public Vector2 CenterVector2 { get { return mCenterVector2; } set { mCenterVector2 = value; MoveScreenArea(mCenterVector2); } }
        public Point CenterPoint { get { return new Point((int)mCenterVector2.X, (int)mCenterVector2.Y); } }

        /// <summary>
        /// Current Index of the sketches I contain
        /// </summary>
        public int CurIdx { get { if (mSheet == null) { return (-1); } return(mSheet.CurIdx); } set { if (mSheet != null && value >= 0 && value < mSheet.GetCount()) { mSheet.CurIdx = value; } } }

        /// <summary>
        /// Upper left corner of image
        /// </summary>
        [XmlIgnore]
        public Vector2 UpLeftPoint { get { return (GetUpperLeft()); } set { this.CenterVector2 = new Vector2((int)(value.X + (mScreenArea.Width / 2)), (int)(value.Y + (mScreenArea.Height / 2))); } }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public GmMultiSprite() {
            Reset();
        }

        /// <summary>
        /// Type Constructor -- aIsCenter is true, if you are passing in a CENTER of the image.  Otherwise, we will assume it is the top left corner.  
        /// Read in the MPA sprite config file.  
        /// For example, a SpriteSheetList can may contain the following lines.  The first is the number of items on the sheet and the next lines are:
        ///     ImageIdx, width, height, offsetX, offsetY
        /// 11
        /// 0 30 20 3 2
        /// 1 30 20 2 1
        /// 2 30 20 0 3
        /// 3 30 20 5 5
        /// 4 30 20 3 2
        /// 5 30 20 5 7
        /// 6 30 20 6 3
        /// 7 30 20 1 2
        /// 8 30 20 2 1
        /// 9 30 20 5 4
        /// 10 30 20 8 3
        /// 
        /// If aIsCenter is true, then we assume the aRefPoint is the center of the initial UI Image and as all the images have the same size in a SpriteSheetList, all images will be drawn centered
        /// around this aRefPoint.
        /// If aIsCenter is false, then we assume is aRefPoint is upper left corner of sprite. We move over by appropriate offset.
        /// </summary>
        /// <param name="aRefPoint"></param>
        /// <param name="aIsCenter"></param>
        /// <param name="aTx"></param>
        /// <param name="aSheetName"></param>
        public GmMultiSprite(Vector2 aRefPoint, bool aIsCenter, Texture2D aTx, string aSheetName) {
            // Reading the sheet file must succeed before anything is set; a failed read throws and
            // leaves the object unset.
            SpriteSheetList sheet = new SpriteSheetList(aSheetName);
            if (sheet.ReadFile(aSheetName) == false) {
                throw new Exception("Failed to read file '" + aSheetName + "'");
            }
            GmMultiSpriteCommon(aRefPoint, aIsCenter, aTx, sheet);
        }

        /// <summary>
        /// Type Constructor -- aIsCenter is true, if you are passing in a CENTER of the image.  Otherwise, we will assume it is the top left corner.  
        /// Read in the MPA sprite config file.  
        /// For example, a SpriteSheetList can may contain the following lines.  The first is the number of items on the sheet and the next lines are:
        ///     ImageIdx, width, height, offsetX, offsetY
        /// 11
        /// 0 30 20 3 2
        /// 1 30 20 2 1
        /// 2 30 20 0 3
        /// 3 30 20 5 5
        /// 4 30 20 3 2
        /// 5 30 20 5 7
        /// 6 30 20 6 3
        /// 7 30 20 1 2
        /// 8 30 20 2 1
        /// 9 30 20 5 4
        /// 10 30 20 8 3
        /// 
        /// If aIsCenter is true, then we assume the aRefPoint is the center of the initial UI Image and as all the images have the same size in a SpriteSheetList, all images will be drawn centered
        /// around this aRefPoint.
        /// If aIsCenter is false, then we assume is aRefPoint is upper left corner of sprite. We move over by appropriate offset.
        /// </summary>
        /// <param name="aRefPoint"></param>
        /// <param name="aIsCenter"></param>
        /// <param name="aTx"></param>
        /// <param name="aName"></param>
        /// <param name="aSheetName"></param>
        public GmMultiSprite(Vector2 aRefPoint, bool aIsCenter, Texture2D aTx, string aName, string aSheetName) {
            // GmMultiSpriteCommon names the sprite after the sheet's FileName, so aName is stored
            // after it.
            SpriteSheetList sheet = new SpriteSheetList(aSheetName);
            if (sheet.ReadFile(aSheetName) == false) {
                throw new Exception("Failed to read file '" + aSheetName + "'");
            }
            GmMultiSpriteCommon(aRefPoint, aIsCenter, aTx, sheet);
            mName = aName;
        }

        /// <summary>
        /// Type Constructor -- aIsCenter is true, if you are passing in a CENTER of the image.  Otherwise, we will assume it is the top left corner.  
        /// If aIsCenter is true, then we assume the aRefPoint is the center of the initial UI Image and as all the images have the same size in a SpriteSheetList, all images will be drawn centered
        /// around this aRefPoint.
        /// If aIsCenter is false, then we assume is aRefPoint is upper left corner of sprite. We move over by appropriate offset.
        /// </summary>
        /// <param name="aRefPoint"></param>
        /// <param name="aIsCenter"></param>
        /// <param name="aTx"></param>
        /// <param name="aList"></param>
        public GmMultiSprite(Vector2 aRefPoint, bool aIsCenter, Texture2D aTx, SpriteSheetList aList) {
            GmMultiSpriteCommon(aRefPoint, aIsCenter, aTx, aList);
        }

        /// <summary>
        /// Common Constructor. Just a subroutine to help constructors
        /// </summary>
        /// <param name="aRefPoint"></param>
        /// <param name="aIsCenter"></param>
        /// <param name="aTx"></param>
        /// <param name="aList"></param>
        public void GmMultiSpriteCommon(Vector2 aRefPoint, bool aIsCenter, Texture2D aTx, SpriteSheetList aList) {

            // Reset clears the texture and screen area first; Set below fills them in again.
            try {
                Reset();
                mSheet = aList;
                mName = mSheet.FileName;
            }
            catch (Exception ex) {
                logger.Error(CLASS_NAME + ".GmMultiSpriteCommon: Got ex: " + ex);
                mSheet = null;
                // Rethrows with only the message, so the original stack trace stays only in the
                // log entry.
                throw new Exception(ex.Message);
            }

            // Requires a non-null sheet: a null aList fails here, because the null check in the
            // try only catches the FileName access.
            mSheet.CurIdx = 0;
            ////////////////////////////////////////////////////
            // Figure out Top Left from ScreenCenter
            //       Off Image   |   On Image
            //                   |
            //      x,y( 0, 0)   |  x,y( 0, 0)
            //       x,y(-N ,-M) |   x,y(W/2, H/2)
            //                   |   x,y(W  , H)
            ////////////////////////////////////////////////////
            if (aIsCenter == true) {
                // Set copies the sheet, so the list passed in is not the one this sprite later
                // changes through CurIdx or IncrIdx.
                Set(aRefPoint, aTx, mSheet);
            }
            else {
                Rectangle lRect = mSheet.GetItem(0).Rect;
                // The center is the given corner plus half of image 0's size, so item 0 must
                // exist; a 30x20 first image at corner (10,10) gives center (25,20).
                Vector2 lCenter = new Vector2((int)(aRefPoint.X + (lRect.Width / 2)), (int)(aRefPoint.Y + (lRect.Height / 2)));
                Set(lCenter, aTx, mSheet);
            }
        }

        /// <summary>
        /// Construct from another
        /// </summary>
        /// <param name="aItem"></param>
        public GmMultiSprite(GmMultiSprite aItem) {
            Set(aItem);
        }

        /// <summary>
        /// Reset a default constructor
        /// </summary>
        public virtual void Reset() {
            mScreenArea = new Rectangle(0, 0, 0, 0);
            mCenterVector2 = Vector2.Zero;
            mTx = null;
            mName = "";
            mSheet = null;
        }

        /// <summary>
        /// Load up from params
        /// </summary>
        /// <param name="aCenterPoint"></param>
        /// <param name="aTx"></param>
        /// <param name="aSheet"></param>
        public virtual void Set(
             Vector2 aCenterPoint
            , Texture2D aTx
            , SpriteSheetList aSheet) {
            mTx = aTx;
            mCenterVector2 = aCenterPoint;
            mSheet = new SpriteSheetList(aSheet);
            MoveScreenArea(aCenterPoint);

            if (mSheet != null) {
                mName = mSheet.FileName;
            }
            else {
                mName = "";
            }
        }

        /// <summary>
        /// Unconditionally moving the sprite: Given a new point, adjust the rectangle in preparation for drawing
        /// </summary>
        /// <param name="aCenterPoint"></param>
        public void MoveSprite(Vector2 aCenterPoint) {
            mCenterVector2 = aCenterPoint;
            MoveScreenArea(aCenterPoint);
        }

        /// <summary>
        /// Unconditionally change the sprite dimensions to the new index: Given a new ImageIdx, go to the SpriteSheet and change my screen rectangle in preparation for drawing
        /// </summary>
        /// <param name="aNewIdx"></param>
        public void ChangeSheetIdx(int aNewIdx) {
            // Out-of-range indexes are logged and ignored; requires a non-null sheet.
            if (aNewIdx < 0 || aNewIdx >= mSheet.GetCount()) {
                logger.Warn(CLASS_NAME + ".ChangeSheetIndex: new idx " + aNewIdx + " out of range (Cnt=" + mSheet.GetCount() + ")");
                return;
            }
            mSheet.CurIdx = aNewIdx;
            // Images in a sheet may differ in size, so the area is recomputed around the unchanged
            // center.
            MoveScreenArea(mCenterVector2);
        }

        /// <summary>
        /// First get the width and height of the CurImageIdx. Our corner is the center point less half of the width and height.
        /// </summary>
        /// <param name="aCenterPoint"></param>
        private void MoveScreenArea(Vector2 aCenterPoint) {
            // With no texture the screen area is always an empty rectangle at the origin, whatever
            // the sheet or center says, so Contains never matches.
            if (mTx == null) {
                mScreenArea = new Rectangle(0, 0, 0, 0);
                return;
            }
            int lWidth, lHeight;
            if (mSheet != null) {        // Get Image Dimensions
                int lIdx = mSheet.CurIdx;                    // Get Current Image for this nav Idx
                if (lIdx >= 0 && lIdx < mSheet.GetCount()) {
                    lWidth = mSheet.GetItem(lIdx).Rect.Width;
                    lHeight = mSheet.GetItem(lIdx).Rect.Height;
                }
                else { lWidth = 5; lHeight = 5; } // Need a dummy in case no image in list
            }
            else { lWidth = 1; lHeight = 1; } // Need a dummy in case no image in list
            // Corner is center less half size, with integer halving: a 30x20 image centered at
            // (100,50) gives the rectangle (85,40,30,20). For odd widths the extra pixel falls to
            // the right.
            mScreenArea = new Rectangle(Convert.ToInt32(aCenterPoint.X - (lWidth / 2)), Convert.ToInt32(aCenterPoint.Y - (lHeight / 2)), lWidth, lHeight);
        }

        /// <summary>
        /// Set from other -- Performs a deep copy on from
        /// </summary>
        /// <param name="from"></param>
        public virtual void Set(GmMultiSprite from) {
            mName = from.mName;
            mCenterVector2 = from.mCenterVector2;
            mTx = from.mTx;
            // The sheet is copied so the two sprites can step through frames on their own; the
            // texture is shared by reference.
            mSheet = new SpriteSheetList(from.mSheet);
            MoveScreenArea(mCenterVector2);
        }

        /// <summary>
        /// Return current image in sheet, if any, and screen area
        /// </summary>
        /// <returns></returns>
        public virtual string ShortString() {
            if (mTx == null || mSheet == null) {
                return ("(null)");
            }
            return (mSheet.FileName + "(CurIdx " + mSheet.CurIdx + "), ScrArea=" + ScreenArea);
        }

        /// <summary>
        /// Print to output
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            string lTx = "null"; if (mTx != null) { lTx = "<set>"; }
            string lSheet = "null"; if (mSheet != null) { lSheet = "(" + mSheet.GetCount() + ")"; }
            return ("ScreenArea=" + mScreenArea + ", CenterPoint=" + mCenterVector2 + ", Tx=" + lTx + ", Sheet=" + lSheet + ", Name='" + mName + "', CurIdx=" + CurIdx);
        }

        /// <summary>
        /// Print to logger
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="hdr"></param>
        /// <param name="lvl"></param>
        public virtual void LogitOld(string indent, string hdr, NLog.LogLevel lvl) {
            string lTx = "null"; if (mTx != null) { lTx = "<set>"; }
            string lSheet = "null"; if (mSheet != null) { lSheet = "(" + mSheet.GetCount() + ")"; }
            logger.Log(lvl, indent + hdr + " ScreenArea=" + mScreenArea + ", CenterPoint=" + mCenterVector2 + ", Tx=" + lTx + ", Sheet=" + lSheet + "(idx " + CurIdx + "), Name='" + mName + "'");
        }

        public virtual void Logit(NLog.LogLevel aLevel, string indent, string hdr) {
            string lTx = "null"; if (mTx != null) { lTx = "<set>"; }
            string lSheet = "null"; if (mSheet != null) { lSheet = "(" + mSheet.GetCount() + ")"; }
            logger.Log(aLevel, indent + hdr + " ScreenArea=" + mScreenArea + ", CenterPoint=" + mCenterVector2 + ", Tx=" + lTx + ", Sheet=" + lSheet + "(idx " + CurIdx + "), Name='" + mName + "'");
        }
        public virtual void LogitL(string indent, string hdr, NLog.LogLevel lvl) {
            string lTx = "null"; if (mTx != null) { lTx = "<set>"; }
            string lSheet = "null"; if (mSheet != null) { lSheet = "(" + mSheet.GetCount() + ")"; }
            logger.Log(lvl, indent + hdr + " ScreenArea=" + mScreenArea + ", CenterPoint=" + mCenterVector2 + ", Tx=" + lTx + ", Sheet=" + lSheet + "(idx " + CurIdx + "), Name='" + mName + "'");
        }

        /// <summary>
        /// Convert my object to an XML definition
        /// </summary>
        /// <returns></returns>
        public string ToXML() {
            try {
                // XmlSerializer writes only public read/write members and needs the public
                // parameterless constructor, which calls Reset.
                XmlSerializer serializer = new XmlSerializer(typeof(GmMultiSprite));
                System.IO.StringWriter swriter = new System.IO.StringWriter();
                serializer.Serialize(swriter, this);
                return (swriter.ToString());
            }
            catch (Exception ex) {
                logger.Error("GmMultiSprite.ToXML: Exception '" + ex + "'");
                throw new Exception("GmMultiSprite_ToXML", ex);
            }
        }

        /// <summary>
        /// Convert an XML definition to my object
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public GmMultiSprite FromXML(String xml) {
            GmMultiSprite obj = null;
            // Null or empty input returns null rather than throwing.
            if (xml != null && xml.Length > 0) {
                try {
                    XmlSerializer serializer = new XmlSerializer(typeof(GmMultiSprite));
                    obj = (GmMultiSprite)serializer.Deserialize(new StringReader(xml));
                }
                catch (Exception ex) {
                    logger.Error("GmMultiSprite.FromXML: Got exception '" + ex + "'");
                    throw new Exception("GmMultiSprite_FromXML", ex);
                }
            }
            return (obj);
        }

        /// <summary>
        /// Change my texture2D: Go through each color in aFromColor and replace it with the corresponding aToColor
        /// </summary>
        /// <param name="aFromColor"></param>
        /// <param name="aToColor"></param>
        public void ChangeColors(List<Color> aFromColor, List<Color> aToColor) {
            // Replaces the texture reference with a recolored copy over the full texture bounds;
            // requires a texture, and sprites copied earlier keep the old one.
            mTx = MyGraphics.CopyTexture2D(this.mTx, mTx.Bounds, aFromColor, aToColor);
        }

        /// <summary>
        /// Go to the next image or wrap around to beginning of list
        /// </summary>
        public void IncrIdx() {
            if (mSheet == null) { return; }               // makes no sense to be here
            // Wrap-around to the first image is left to SpriteSheetList; images may differ in
            // size, so the area is recomputed around the unchanged center, as in ChangeSheetIdx.
            mSheet.IncrIdx();                   // SpriteSheetList
            MoveScreenArea(mCenterVector2);
        }

        /// <summary>
        /// Return my upper left point
        /// </summary>
        /// <returns></returns>
        public Vector2 GetUpperLeft() {
            return (new Vector2(mScreenArea.X, mScreenArea.Y));
        }

        /// <summary>
        /// Is aX and aY inside my screen area?
        /// </summary>
        /// <param name="aX"></param>
        /// <param name="aY"></param>
        /// <returns></returns>
        public bool Contains(int aX, int aY) {
            if (mScreenArea.Contains(aX, aY)) { return (true); }
            return (false);
        }

        /// <summary>
        /// Draw my object
        /// </summary>
        /// <param name="aSpriteBatch"></param>
        public virtual void Draw(SpriteBatch aSpriteBatch) {
            Draw(aSpriteBatch, CurIdx);
        }
        /// <summary>
        /// Draw my object Trasparently
        /// </summary>
        /// <param name="aSpriteBatch"></param>
        public virtual void DrawTransparent(SpriteBatch aSpriteBatch, int aOpaqueness) {

            Draw(aSpriteBatch, CurIdx, aOpaqueness);
        }

        /// <summary>
        /// Do not draw areas outside the aClippingRegion. We will change aSourceRectangle and aScreenRectagle to always be inside 
        /// aClippingRegion.
        /// We will assume aClippingRegion is on screen already. Check that before we are called.
        /// </summary>
        /// <param name="aSpriteBatch"></param>
        /// <param name="aClipRegion"></param>
        /// <param name="aIdx"></param>
        public virtual void DrawClipped(SpriteBatch aSpriteBatch, Rectangle aClipRegion, int aIdx) {
            Rectangle lSrcRect;
            // An invalid index or missing sheet falls back to the top-left 10x10 of the texture.
            if (mSheet != null && aIdx >= 0 && aIdx < mSheet.GetCount()) { lSrcRect = mSheet.GetItem(aIdx).Rect; }
            else { lSrcRect = new Rectangle(0, 0, 10, 10); }
            Rectangle lScrRect = new Rectangle(mScreenArea.X, mScreenArea.Y, mScreenArea.Width, mScreenArea.Height);

            // Left Clip
            if (lScrRect.X < aClipRegion.X) {
                // Each clip moves the screen and source edges by the same delta, which keeps them
                // aligned only when the screen area is the source size at 1:1 scale.
                int delta = aClipRegion.X - lScrRect.X;
                lScrRect.X = lScrRect.X + delta;
                lScrRect.Width = lScrRect.Width - delta;
                lSrcRect.X = lSrcRect.X + delta;
                lSrcRect.Width = lSrcRect.Width - delta;
            }
            // Right Clip
            if ((lScrRect.X + lScrRect.Width) > (aClipRegion.X + aClipRegion.Width)) {
                int delta = (lScrRect.X + lScrRect.Width) - (aClipRegion.X + aClipRegion.Width);
                lScrRect.Width = lScrRect.Width - delta;
                lSrcRect.Width = lSrcRect.Width - delta;
            }
            // Top Clip
            if (lScrRect.Y < aClipRegion.Y) {
                int delta = aClipRegion.Y - lScrRect.Y;
                lScrRect.Y = lScrRect.Y + delta;
                lScrRect.Height = lScrRect.Height - delta;
                lSrcRect.Y = lSrcRect.Y + delta;
                lSrcRect.Height = lSrcRect.Height - delta;
            }
            // Bottom Clip
            if ((lScrRect.Y + lScrRect.Height) > (aClipRegion.Y + aClipRegion.Height)) {
                int delta = (lScrRect.Y + lScrRect.Height) - (aClipRegion.Y + aClipRegion.Height);
                lScrRect.Height = lScrRect.Height - delta;
                lSrcRect.Height = lSrcRect.Height - delta;
            }

            // Nothing left inside the clip region: do not draw
            if (lScrRect.X < aClipRegion.X || lScrRect.X >= (aClipRegion.X + aClipRegion.Width)) { return; }
            if (lScrRect.Y < aClipRegion.Y || lScrRect.Y >= (aClipRegion.Y + aClipRegion.Height)) { return; }
            // Zero width or height passes this check and is handed to Draw.
            if (lSrcRect.Width < 0 || lSrcRect.Height < 0 || lScrRect.Width < 0 || lScrRect.Height < 0) { return; }

            aSpriteBatch.Draw(mTx, lScrRect, lSrcRect, Color.White);
        }

        /// <summary>
        /// Private type Draw - aIdx specified
        /// </summary>
        public virtual void Draw(SpriteBatch aSpriteBatch, int aIdx) {
            Draw(aSpriteBatch, aIdx, 100);
        }

        /// <summary>
        /// Private type Draw - aIdx and opaqueness specified
        /// </summary>
        public virtual void Draw(SpriteBatch aSpriteBatch, int aIdx, int aOpaqueness) {
            Rectangle lSrcRect;
            if (mSheet != null && aIdx >= 0 && aIdx < mSheet.GetCount()) { lSrcRect = mSheet.GetItem(aIdx).Rect; }
            else { lSrcRect = new Rectangle(0, 0, 10, 10); }
            Color lOpaque = Color.White;
            // Opaqueness is a percent: 50 scales white to half, giving premultiplied half alpha.
            // Values of 100 or more draw fully opaque, and negative values are not clamped.
            if (aOpaqueness < 100) { lOpaque *= ((float)aOpaqueness / 100); }
            aSpriteBatch.Draw(mTx, mScreenArea, lSrcRect, lOpaque);
        }

        /// <summary>
        /// Rotate the sprite and stretch it by an amount: usually used to highlight being at a location
        /// </summary>
        /// <param name="aSpriteBatch"></param>
        /// <param name="aRotation"></param>
        /// <param name="aScale"></param>
        public void RotateStretchDraw(SpriteBatch aSpriteBatch, float aRotation, int aScale) {
            RotateStretchDraw(aSpriteBatch, CurIdx, aRotation, aScale);
        }

        /// <summary>
        /// Rotate the sprite and stretch it by an amount: usually used to highlight being at a location
        /// </summary>
        /// <param name="aSpriteBatch"></param>
        /// <param name="aIdx"></param>
        /// <param name="aRotation"></param>
        /// <param name="aScale"></param>
        public void RotateStretchDraw(SpriteBatch aSpriteBatch, int aIdx, float aRotation, int aScale) {
            Rectangle lSrcRect;
            if (mSheet != null && aIdx >= 0 && aIdx < mSheet.GetCount()) { lSrcRect = mSheet.GetItem(aIdx).Rect; }
            else { lSrcRect = new Rectangle(0, 0, 10, 10); }
            // The origin is the center of the source image, in source-texture pixels, and the
            // screen rectangle's X,Y is where that origin lands: the screen area's center, so the
            // image turns and stretches about its center.
            aSpriteBatch.Draw(mTx, new Rectangle(mScreenArea.Center.X, mScreenArea.Center.Y, mScreenArea.Width * aScale, mScreenArea.Height * aScale), lSrcRect, Color.White
                    , aRotation, new Vector2(lSrcRect.Width / 2, lSrcRect.Height / 2)
                    , SpriteEffects.None, 0);
        }
    }
}
