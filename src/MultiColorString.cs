using System.Xml.Serialization;
using NLog;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using MidaRo.QuadaTor;

namespace MidaRo.QuadaTor {
    /// <summary>
    /// Simple text object to draw as screenTitle
    /// </summary>
    public class MultiColorString {
        /// <summary>
        /// Title Loc for Main Color
        /// </summary>
        Vector2 mScreenTitleLoc;
        /// <summary>
        /// Setting the location goes through Move so the shadow copies follow.
        /// </summary>
        public Vector2 ScreenTextLoc { get { return mScreenTitleLoc; } set { Move(value); } }

        /// <summary>
        /// Main Text Color -- not yet a deep copy yet
        /// </summary>
        Color mMainColor;

        /// <summary>
        /// Title Loc for Left Color
        /// </summary>
        Vector2 mScreenTitleLocL;

        /// <summary>
        /// Left Text Color -- not yet a deep copy yet
        /// </summary>
        Color mLColor;

        /// <summary>
        /// Title Loc for Right Color
        /// </summary>
        Vector2 mScreenTitleLocR;

        /// <summary>
        /// Right Text Color -- not yet a deep copy yet
        /// </summary>
        Color mRColor;

        /// <summary>
        /// Title Text -- not yet deep copy yet
        /// </summary>
        string mScreenTitle;

        /// <summary>
        /// Title Font -- not yet deep copy yet
        /// </summary>
        SpriteFont mFont;

        /// <summary>
        /// Default constructor
        /// </summary>
        public MultiColorString() {
            Reset();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aTitleLoc"></param>
        /// <param name="aTitle"></param>
        /// <param name="aLColor"></param>
        /// <param name="aMColor"></param>
        /// <param name="aRColor"></param>
        /// <param name="aFont"></param>
        public MultiColorString(
              Vector2 aTitleLoc
            , string aTitle
            , Color aLColor
            , Color aMColor
            , Color aRColor
            , SpriteFont aFont) {
            Set(aTitleLoc, aTitle, aLColor, aMColor, aRColor, aFont);
        }

        /// <summary>
        /// The font and colors are shared with the source, not copied.
        /// </summary>
        public MultiColorString(MultiColorString aFrom) {
            this.mMainColor = aFrom.mMainColor;
            this.mLColor = aFrom.mLColor;
            this.mRColor = aFrom.mRColor;
            this.mScreenTitle = aFrom.mScreenTitle;
            this.mFont = aFrom.mFont;
            // Move rebuilds both shadow positions from the main location, so they keep the fixed
            // offsets from it.
            Move(aFrom.mScreenTitleLoc);
        }

        /// <summary>
        /// Reset all values
        /// </summary>
        public void Reset() {
            mMainColor = Color.White;
            mLColor = Color.Red;
            mRColor = Color.Blue;
            mScreenTitle = "";
            mFont = null;
            Move(new Vector2(10, 10));
        }

        /// <summary>
        /// Set all parameters
        /// </summary>
        /// <param name="aTitleLoc"></param>
        /// <param name="aTitle"></param>
        /// <param name="aLColor"></param>
        /// <param name="aMColor"></param>
        /// <param name="aRColor"></param>
        /// <param name="aFont"></param>
        public void Set(
              Vector2 aTitleLoc
            , string aTitle
            , Color aLColor
            , Color aMColor
            , Color aRColor
            , SpriteFont aFont) {
            this.mMainColor = aMColor;
            mLColor = aLColor;
            mRColor = aRColor;
            mScreenTitle = aTitle;
            mFont = aFont;
            Move(aTitleLoc);
        }

        /// <summary>
        /// Move the string around
        /// </summary>
        /// <param name="aNewLoc"></param>
        public void Move(Vector2 aNewLoc) {
            mScreenTitleLoc = aNewLoc;
            // The left copy sits 2 pixels up and left, the right copy 4 pixels down and right, for
            // a fixed shadow spread around the main text.
            mScreenTitleLocL = new Vector2(aNewLoc.X - 2, aNewLoc.Y - 2);
            mScreenTitleLocR = new Vector2(aNewLoc.X + 4, aNewLoc.Y + 4);
        }

        /// <summary>
        /// Draw -- must code for gameTime although not used
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="aSpriteBatch"></param>
        public void Draw(GameTime gameTime, SpriteBatch aSpriteBatch) {
            // Draw order matters: the main color is drawn last so it stays on top of both shadow
            // copies.
            aSpriteBatch.DrawString(mFont, mScreenTitle, mScreenTitleLocL, mLColor);
            aSpriteBatch.DrawString(mFont, mScreenTitle, mScreenTitleLocR, mRColor);
            aSpriteBatch.DrawString(mFont, mScreenTitle, mScreenTitleLoc, mMainColor);
        }

    }
}
