using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MidaRo.QuadaTor
{

	/// <summary>
	/// A clickable bar whose inner area is split into a used part on the left and a remaining part
	/// on the right.
	/// </summary>
	[Serializable]
	public class MyPercentBar
	{
		public static string CLASS_NAME = typeof(MyPercentBar).ToString();
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		private Rectangle mBorderBox;
		private Texture2D mBorderColor;
        public Rectangle BorderBox
        {
            get { return mBorderBox; }
            set { mBorderBox = value; }
        }
        public Texture2D BorderColor
        {
            get { return mBorderColor;  }
            set { mBorderColor = value; }
        }

        /// <summary>
        /// inner box of the bar, inset from the border box. Uses XNA knowledge that (0,0) is top left
        /// </summary>
        private Rectangle mInnerBox;

        private int mPercentUsed;
        /// <summary>
        /// box for color chunk in percent bar (only)
        /// </summary>
        private Rectangle mUsedBox;

        private Texture2D mUsedColor;
        public Texture2D UsedColor
        {
            get { return mUsedColor; }
            set { mUsedColor = value; }
        }

        public int PercentUsed
        {
            get { return mPercentUsed; }
            set
            {
                this.mPercentUsed = value;
                // Unlike Set(int), this property does not clamp, so values outside 0..100 make the
                // used box wider than the inner box or give negative widths.
                SetUsedRemaining();
            }
        }

        /// <summary>
        /// box for blank part of bar for remaining space
        /// </summary>
	    private Rectangle mRemainBox;

        /// <summary>
        /// texture to be displayed
        /// </summary>
        private Texture2D mRemainColor;
	
        /// <summary>
        /// texture to be displayed when bar is disabled.
        /// This applies to both mRemainColor/Box and mUsedColor/Box
        /// </summary>
        private Texture2D mDisabledColor ;

	    private bool mIsDisabled;
        public bool IsDisabled
        {
            get { return mIsDisabled; }
            set { mIsDisabled = value; }
        }

        public MyPercentBar()
        {
            Reset();
        }

        /// <summary>
        /// The inner box is inset on both sides, e.g. a border of 300x50 with the default insets 5
        /// and 2 gives an inner box of 290x46 at offset (5,2).
        /// </summary>
        public MyPercentBar(Rectangle aBorderBox, int aPercentUsed, Texture2D aBorderColor, Texture2D aUsedColor, Texture2D aRemainColor, Texture2D aDisabledColor, int aInsetX = 5, int aInsetY = 2)
        {
            Reset();
            mBorderBox   = aBorderBox;
            mBorderColor = aBorderColor;
            mUsedColor   = aUsedColor;
            mRemainColor = aRemainColor;
            mDisabledColor = aDisabledColor;

            // Stored unclamped, as with the PercentUsed property.
            mPercentUsed = aPercentUsed;

            mInnerBox = new Rectangle(mBorderBox.X + aInsetX, mBorderBox.Y + aInsetY, mBorderBox.Width - aInsetX * 2, mBorderBox.Height - aInsetY * 2);
            SetUsedRemaining();
        }

        /// <summary>
        /// this sets the locations of the computed box positions
        /// so that mUsedBox and mRemainBox positions have been set.
        /// These values change when mPercentUsed changes.
        /// </summary>
        private void SetUsedRemaining()
        {
            // Integer division truncates; e.g. width 290 at 33% gives 9570/100 = 95, and the
            // remaining width takes up the rounding leftover (195), so the two boxes always fill
            // the inner width exactly.
            int usedW = (mInnerBox.Width * mPercentUsed) / 100;
            int remainW = mInnerBox.Width - usedW;
            // set mUsedBox postion as percentage of mInnerBox
            mUsedBox = new Rectangle(mInnerBox.X, mInnerBox.Y, usedW, mInnerBox.Height);
            // set mRemianBox position as rest of the mInnerBox
            mRemainBox = new Rectangle(mInnerBox.X + usedW, mInnerBox.Y, remainW, mInnerBox.Height);
        }


        /// <summary>
        /// Copies all fields, the inner box and the percent included, through Set(MyPercentBar).
        /// </summary>
        public MyPercentBar(MyPercentBar aButton)
        {
            Set(aButton);
        }

        /// <summary>
        /// Leaves mPercentUsed untouched. The inner box is the default border's with the default
        /// insets 5 and 2; the other constructor overwrites the boxes through SetUsedRemaining.
        /// </summary>
        public void Reset()
        {
            mBorderColor = null;
            mUsedColor = null;
            mRemainColor = null;
            mDisabledColor = null;
            mBorderBox = new Rectangle(10, 20, 300, 50);
            mInnerBox = new Rectangle(15, 22, 290, 46);
            mUsedBox = new Rectangle(15, 22, 290, 46);
            mRemainBox = new Rectangle(15, 22, 290, 46);
            mIsDisabled = false;
        }

        public void Set(MyPercentBar from)
        {
            mBorderColor = from.mBorderColor;
            mUsedColor = from.mUsedColor;
            mRemainColor = from.mRemainColor;
            mDisabledColor = from.mDisabledColor;

            mBorderBox = from.mBorderBox;
            mInnerBox = from.mInnerBox;
            mPercentUsed = from.mPercentUsed;
            mUsedBox = from.mUsedBox;
            mRemainBox = from.mRemainBox;
            mIsDisabled = from.mIsDisabled;
        }

        /// <summary>
        /// Set the value for mPeercentUsed, limiting the value
        /// to between 0 and 100 inclusive, then set mUserBox and mRemainBox from the value.
        /// </summary>
        /// <param name="aValue"></param>
        public void Set(int aValue)
        {
            if (aValue < 0)
            {
                aValue = 0;
            }
            if (aValue > 100)
            {
                aValue = 100;
            }
            mPercentUsed = aValue;
            SetUsedRemaining();
        }


        public override string ToString()
        {
            string colorString1 = "(null)";
            if (mBorderColor != null)
            {
                colorString1 = "(set)";
            }
            string colorString2 = "(null)";
            if (mUsedColor != null)
            {
                colorString2 = "(set)";
            }
            string retString =  "MyPercentBar: BorderBox=" + mBorderBox + ", mBorderColor=" + colorString1
                 + ", mInnerColor=" + colorString2
				 + ", UsedBox=" + mUsedBox + "\r\n";
            retString += "IsDisabled=" + mIsDisabled + "'\r\n";
            retString += "End of MyPercentBar";
            return retString;
        }

        public void Logit(String indent, String hdr, NLog.LogLevel lvl)
        {
            String colorString1 = "(null)";
            if (mBorderColor != null)
            {
                colorString1 = "(set)";
            }
            String colorString2 = "(null)";
            if (mUsedColor != null)
            {
                colorString2 = "(set)";
            }
            logger.Log(lvl, indent + hdr + " MyPercentBar: BorderBox=" + mBorderBox
                 + ", BorderColor=" + colorString1
                 + ", UsedColor=" + colorString2);

            logger.Log(lvl, indent + "  UsedBox=" + mUsedBox
                + ", IsDisabled=" + mIsDisabled);
            logger.Log(lvl, indent + "End of MyPercentBar");
        }

        public void LogitL(String indent, String hdr, NLog.LogLevel lvl)
        {
            String colorString1 = "(null)";
            if (mBorderColor != null)
            {
                colorString1 = "(set)";
            }
            logger.Log(lvl, indent + hdr + " MyPercentBar: BorderBox=" + mBorderBox
                 + ", BorderColor=" + colorString1
                 + ", UsedBox=" + mUsedBox
                 + ", IsDisabled=" + mIsDisabled
                 );
        }

        /// <summary>
        /// A disabled bar never reports a hit, so it ignores clicks routed through this test.
        /// </summary>
        public bool LocInPercentBox(int aX, int aY)
        {
            if (mIsDisabled)
            {
                return false;
            }
            return mBorderBox.Contains(aX, aY);
        }

        public void ClearExisting(int aCurrentX, int aCurrentY)
        {
            // we do not change the percent until the mouse is pressed again
            // in the HandleMouseClick
        }

        public void NewMouseLoc(int aCurrentX)
        {
        }

        /// <summary>
        /// Does not clamp: an X outside the border box gives a percent below 0 or above 100. An
        /// inner width of 0 makes the last branch divide by zero.
        /// </summary>
        public void HandleMouseClick(int aCurrentX, int aCurrentY)
        {
            // check to see if we are clicking to the left or right of the inner box
            if (aCurrentX >= mBorderBox.X && aCurrentX <= mInnerBox.X)
            {
                // The left inset, including the inner box's first pixel, snaps to 0%.
                mPercentUsed = 0;
            }
            else if (aCurrentX >= (mInnerBox.X + mInnerBox.Width) && aCurrentX <= (mBorderBox.X + mBorderBox.Width))
            {
                mPercentUsed = 100;
            }
            else
            {
                // diff from mInnerBox.X so that clicking at that point is 0%.
                int lDiff = aCurrentX - mInnerBox.X;
                // E.g. inner X 15, width 290, click at 160: 145*100/290 = 50%.
                mPercentUsed = (lDiff * 100) / mInnerBox.Width;
            }
            SetUsedRemaining();
        }

        public void Draw(GameTime gameTime, SpriteBatch aSpriteBatch)
        {
            // The destination rectangle is also used as the source rectangle, so each texture is
            // sampled at the bar's screen coordinates and must cover that area.
            aSpriteBatch.Draw(mBorderColor, mBorderBox, mBorderBox, Color.White);
            if (!mIsDisabled)
            {
                aSpriteBatch.Draw(mUsedColor, mUsedBox, mUsedBox, Color.White);
                aSpriteBatch.Draw(mRemainColor, mRemainBox, mRemainBox, Color.White);
            }
            else
            {
                // Both the used and the remaining boxes are drawn in the disabled texture, so when
                // disabled the split is not visible.
                aSpriteBatch.Draw(mDisabledColor, mUsedBox, mUsedBox, Color.White);
                aSpriteBatch.Draw(mDisabledColor, mRemainBox, mRemainBox, Color.White);
            }
        }
    }
}
