using System;
using System.Collections.Generic;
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
    /// A rectangular box with background, textcolor, text.  
    /// </summary>
    public class MyTextBox {
        public const char CARET_CHAR = '|';

        public static string CLASS_NAME = typeof(MyTextBox).ToString();

        /// <summary>
        /// Outer part of my visual object
        /// </summary>
        Texture2D mBorderColor;

        /// <summary>
        /// Inner part of my visual object
        /// </summary>
        Texture2D mInnerColor;

        /// <summary>
        /// Position on the screen where I will be drawn
        /// </summary>
        Rectangle mScreenArea;
        public Rectangle ScreenArea { get { return mScreenArea; } set { this.mScreenArea = value; } }

        /// <summary>
        /// Position where text is drawn
        /// </summary>
        Vector2 mTextLoc;
        public Vector2 TextLoc { get { return mTextLoc; } set { this.mTextLoc = value; } }

        /// <summary>
        /// Position of caret when we are editing 
        /// </summary>
        int mCaretIdx;
        public int CaretIdx { get { return mCaretIdx; } set { this.mCaretIdx = value; } }

        /// <summary>
        /// Am I active -- if not we do not change state when touched
        /// </summary>
        bool mIsActive;
        public bool IsActive { get { return mIsActive; } }

        /// <summary>
        /// Have I been touched?
        /// </summary>
        bool mIsSelected;
        public bool IsSelected { get { return mIsSelected; } }

        /// <summary>
        /// String part of my visual object
        /// </summary>
        string mText;
        public string Text { get { return mText; } }

        /// <summary>
        /// Text Area for each char of my text
        /// </summary>
        Rectangle[] mTextAreas;

        /// <summary>
        /// Color of my text
        /// </summary>
        Color mTextColor;
        public Color TextColor { get { return mTextColor; } set { this.mTextColor = value; } }

        /// <summary>
        /// Deep Copy on texture2D: Color of the Border
        /// </summary>
        public Texture2D BorderColor { get { return mBorderColor; } set { this.mBorderColor = value; } }
        /// <summary>
        /// Deep Copy on texture2D: Color of the Inner
        /// </summary>
        public Texture2D InnerColor { get { return mInnerColor; } set { this.mInnerColor = value; } }

        /// <summary>
        /// Deep Copy of SpriteFont
        /// </summary>
        SpriteFont mFont;
        public SpriteFont Font { get { return mFont; } set { this.mFont = value; } }

        /// <summary>
        /// Maximum Length of what could be in the text
        /// </summary>
        private int mMaxLen;

        /// <summary>
        /// Default constructor
        /// </summary>
        public MyTextBox() {
            Reset();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aBorderColor"></param>
        /// <param name="aInnerColor"></param>
        /// <param name="aScreenArea"></param>
        /// <param name="aText"></param>
        /// <param name="aTextColor"></param>
        /// <param name="aFont"></param>
        /// <param name="aMaxLen"></param>
        public MyTextBox(
              Texture2D aBorderColor
            , Texture2D aInnerColor
            , Rectangle aScreenArea
            , String aText
            , Color aTextColor
            , SpriteFont aFont
            , int aMaxLen) {
            Set(aBorderColor, aInnerColor, aScreenArea, aText, aTextColor, aFont, aMaxLen);
        }
        /// <summary>
        /// Copy Constructor: Deep Copy from
        /// </summary>
        /// <param name="aFrom"></param>
        public MyTextBox(MyTextBox aFrom) {
            Reset();
            this.mBorderColor = aFrom.mBorderColor;
            this.mInnerColor = aFrom.mInnerColor;
            this.mScreenArea = aFrom.mScreenArea;
            this.mTextLoc = aFrom.mTextLoc;
            this.mText = aFrom.mText;
            this.mTextAreas = aFrom.mTextAreas;
            this.mTextColor = aFrom.mTextColor;
            this.mFont = aFrom.mFont;
            this.mCaretIdx = aFrom.mCaretIdx;
            this.mIsActive = aFrom.mIsActive;
            this.mIsSelected = aFrom.mIsSelected;
            this.mMaxLen = aFrom.mMaxLen;
        }

        /// <summary>
        /// Blank out to default state
        /// </summary>
        public void Reset() {
            mBorderColor = null;
            mInnerColor = null;
            mScreenArea = new Rectangle(10, 10, 10, 10);
            mTextLoc = new Vector2(10, 10);
            mText = "";
            mTextAreas = null;
            mTextColor = Color.Black;
            mFont = null;
            mCaretIdx = 0;
            mIsActive = true;
            mIsSelected = false;
            mMaxLen = 20;
        }

        /// <summary>
        /// Deep set of all values
        /// </summary>
        /// <param name="aBorderColor"></param>
        /// <param name="aInnerColor"></param>
        /// <param name="aScreenArea"></param>
        /// <param name="aText"></param>
        /// <param name="aTextColor"></param>
        /// <param name="aFont"></param>
        /// <param name="aMaxLen"></param>
        public void Set(
              Texture2D aBorderColor
            , Texture2D aInnerColor
            , Rectangle aScreenArea
            , String aText
            , Color aTextColor
            , SpriteFont aFont
            , int aMaxLen) {
            Reset();
            mBorderColor = aBorderColor;
            mInnerColor = aInnerColor;
            mScreenArea = aScreenArea;
            mText = aText;
            mTextColor = aTextColor;
            mFont = aFont;
            mMaxLen = aMaxLen;

            // Where to draw my text_
            SetTextLoc();
        }

        /// <summary>
        /// Re-adjust the mTextLoc and mTextAreas
        /// </summary>
        private void SetTextLoc() {
            string lSample = "" + mText;
            // An empty text is measured as "A" so the line height, and so the vertical centering,
            // is known even with no characters.
            if (lSample.Length < 1) { lSample = "A"; }
            Vector2 lMeasure = mFont.MeasureString(lSample);
            // Text begins 5 pixels in from the left edge and is centered vertically inside the
            // box.
            mTextLoc = new Vector2(mScreenArea.X + 5, mScreenArea.Y + ((mScreenArea.Height - lMeasure.Y) / 2));
            if (mText.Length < 1) { // No chars in the string
                // An empty text leaves mTextAreas null, and IndexOfMouse checks for that.
                mTextAreas = null; return;
            }
            int lPos = (int)mTextLoc.X;
            // One rectangle per character, laid end to end from measuring each character alone;
            // kerning between pairs is not counted, so the sum can differ from measuring the whole
            // string.
            mTextAreas = new Rectangle[mText.Length];
            for (int idx = 0; idx < mText.Length; idx++) {
                string lStr = "" + mText[idx];
                lMeasure = mFont.MeasureString(lStr);
                mTextAreas[idx].X = lPos;
                mTextAreas[idx].Width = (int)(lMeasure.X);
                mTextAreas[idx].Y = (int)(mTextLoc.Y);
                mTextAreas[idx].Height = (int)(lMeasure.Y);
                lPos = lPos + mTextAreas[idx].Width;
            }
        }

        /// <summary>
        /// Does my ScreenArea contain the passed in location
        /// </summary>
        /// <param name="aX"></param>
        /// <param name="aY"></param>
        /// <returns></returns>
        public bool LocInBox(int aX, int aY) {
            if (!mIsActive) { return (false); }
            return (mScreenArea.Contains(aX, aY));
        }

        /// <summary>
        /// Which caret idx should I be after, if any, from mouse click
        /// </summary>
        /// <param name="aX"></param>
        /// <param name="aY"></param>
        /// <returns></returns>
        public int IndexOfMouse(int aX, int aY) {
            // Returns a caret index in 0..Length: a point over a character puts the caret before
            // it, a point left of the text gives 0, and one past the end gives Length.
            if (mTextAreas == null || !mIsActive) { return (0); }
            if (aX < mTextAreas[0].X) { return (0); }
            for (int idx = 0; idx < mText.Length; idx++) {
                if (aX >= mTextAreas[idx].X && aX < (mTextAreas[idx].X + mTextAreas[idx].Width)) { return (idx); }
            }
            return (mText.Length);
        }

        /// <summary>
        /// Player clicked the Mouse, so do we need to change our state and more to be before a character in the text, if so reset the caret location
        /// </summary>
        /// <param name="aCurrentX"></param>
        /// <returns></returns>
        public void HandleMouseClick(int aCurrentX) {
            mIsSelected = true;
            // The argument is stored as the caret index without a range check, so callers pass the
            // IndexOfMouse result rather than a raw X.
            mCaretIdx = aCurrentX;
        }

        /// <summary>
        /// Player pressed a key: Based on state, do something with aKey
        /// </summary>
        /// <param name="aKeyboardStateCurrent"></param>
        /// <param name="aKey"></param>
        public void HandlePressedKey(KeyboardState aKeyboardStateCurrent, Keys aKey) {
            if (!mIsActive || !mIsSelected) { return; }
            char lAns = ' ';
            if (Globals.IsPrintableChar(aKeyboardStateCurrent, aKey, out lAns)) {
                // A full text ignores printable keys while arrows and deletion still work.
                if (mText.Length >= mMaxLen) { return; }
                InsertChar(lAns);
            }
            else {
                switch (aKey) {
                    case Keys.Left:
                        if (mCaretIdx < 1) { return; }
                        mCaretIdx--;
                        break;
                    case Keys.Right:
                        if (mCaretIdx >= mText.Length) { return; }
                        mCaretIdx++;
                        break;
                    case Keys.Back:
                        if (mCaretIdx < 1) { return; }
                        // Backspace removes the character before the caret and moves the caret
                        // left; Delete removes the one after it and leaves the caret in place.
                        mText = mText.Remove(mCaretIdx - 1, 1);
                        mCaretIdx--;
                        SetTextLoc();
                        break;
                    case Keys.Delete:
                        if (mCaretIdx >= mText.Length) { return; }
                        mText = mText.Remove(mCaretIdx, 1);
                        SetTextLoc();
                        break;
                    case Keys.Up:
                        break;
                }
            }
        }

        /// <summary>
        /// Insert the char at the right place into my string
        /// </summary>
        /// <param name="aChar"></param>
        public void InsertChar(char aChar) {
            // All three branches place the character at mCaretIdx and advance past it: caret 2 in
            // "abcd" with 'x' gives "abxcd", caret 3.
            if (mCaretIdx == 0) {
                mText = aChar + mText;
                mCaretIdx++;
            }
            else if (mCaretIdx >= mText.Length) {
                mText = mText + aChar;
                mCaretIdx++;
            }
            else {
                string lFrontStr = mText.Substring(0, mCaretIdx);
                string lBackStr = mText.Substring(mCaretIdx, mText.Length - mCaretIdx);
                mText = lFrontStr + aChar + lBackStr;
                mCaretIdx++;
            }
            // Inserting shifts every later character, so all text areas are measured again.
            SetTextLoc();
        }

        /// <summary>
        /// Set my mIsActive to new value
        /// </summary>
        /// <param name="aNewValue"></param>
        public void SetActive(bool aNewValue) {
            mIsActive = aNewValue;
            // The caret returns to the start whether the box is turned on or off.
            if (mIsActive == true) { mCaretIdx = 0; }
            else { mCaretIdx = 0; }
        }
        /// <summary>
        /// Set my mIsSelected to new value
        /// </summary>
        /// <param name="aNewValue"></param>
        public void SetSelected(bool aNewValue) {
            mIsSelected = aNewValue;
        }

        /// <summary>
        /// Set my text to this value with caretidx at 0
        /// </summary>
        /// <param name="aValue"></param>
        public void SetText(string aValue) {
            // Requires a non-null value, since SetTextLoc reads its length.
            this.mText = aValue;
            SetTextLoc();
            this.mCaretIdx = 0;
        }

        /// <summary>
        /// Move my text around: In this text box, mTextLoc is based on mScreenArea
        /// </summary>
        /// <param name="aNewLoc"></param>
        public void Move(Vector2 aNewLoc) {
            Rectangle lNewScrArea = new Rectangle((int)aNewLoc.X, (int)aNewLoc.Y, mScreenArea.Width, mScreenArea.Height);
            mScreenArea = lNewScrArea;
            SetTextLoc();
        }

        /// <summary>
        /// Draw Always
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="aSpriteBatch"></param>
        public void Draw(GameTime gameTime, SpriteBatch aSpriteBatch) {
            // Border
            aSpriteBatch.Draw(mBorderColor, mScreenArea, mScreenArea, Color.White);

            // A 2-pixel border remains visible around the inner fill.
            Rectangle lInnerRect = new Rectangle(mScreenArea.X + 2, mScreenArea.Y + 2, mScreenArea.Width - 4, mScreenArea.Height - 4);
            // Inner
            aSpriteBatch.Draw(mInnerColor, lInnerRect, lInnerRect, Color.White);

            CaretDraw(gameTime, aSpriteBatch);
        }

        private void CaretDraw(GameTime gameTime, SpriteBatch aSpriteBatch) {

            string lEditor = "";
            // The caret shows only while the box is both active and selected; an inactive box
            // draws its text in light gray.
            if (mIsActive && mIsSelected) { lEditor = "" + CARET_CHAR; }
            Color lTextColor = Color.LightGray;
            if (mIsActive) { lTextColor = mTextColor; }

            if (mText.Length < 1) {
                aSpriteBatch.DrawString(mFont, lEditor, mTextLoc, lTextColor);
                return;
            }
            string lFront;
            string lBack;
            if (mCaretIdx == 0) {
                lFront = "";
                lBack = mText;
            }
            else if (mCaretIdx >= mText.Length) {
                lFront = mText;
                lBack = "";
            }
            else {
                lFront = mText.Substring(0, mCaretIdx);
                lBack = mText.Substring(mCaretIdx, mText.Length - mCaretIdx);
            }

            aSpriteBatch.DrawString(mFont, lFront + lEditor + lBack, mTextLoc, lTextColor);
        }
    }
}
