using System;
using System.Linq;
using System.IO; // StringReader
using System.Xml; // Xml
using System.Xml.Serialization; //
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using NLog;

namespace MidaRo.QuadaTor
	{
	/// <summary>represents a Sprite, that is something of content type picture that draws itself and overrides a mouse Contains function</summary>
	[Serializable]
	public class GmSprite
		{
		public static string CLASS_NAME = typeof (GmSprite).ToString ();

		static Logger logger = LogManager.GetCurrentClassLogger ();

		private Microsoft.Xna.Framework.Rectangle mScreenArea;
		public Microsoft.Xna.Framework.Rectangle ScreenArea
			{
			get { return mScreenArea; }
			set { mScreenArea = value; }
			}

		Microsoft.Xna.Framework.Vector2 mCenterVector2;
		public Microsoft.Xna.Framework.Vector2 CenterVector2
			{
			get { return mCenterVector2; }
			set {
				mCenterVector2 = value;
				// Setting the center immediately moves the screen rectangle to match it. Assigning
				// the Tx property afterwards does not move it again.
				MoveScreenArea (mCenterVector2);
				}
			}

		/// <summary>Center as an integer point.</summary>
		public Point CenterPoint
			{
			get { return new Point ((int)mCenterVector2.X, (int)mCenterVector2.Y); }
			}

		private Texture2D mTx;
		[XmlIgnore]
		public Texture2D Tx
			{
			get { return mTx; }
			set { mTx = value; }
			}

		private string mName;

		///<summary>Constructor</summary>
		public GmSprite ()
			{
			Reset ();
			}

		///<summary>Constructor with vector2, texture name and sprite name</summary>
		public GmSprite (Vector2 aCenterPoint, Texture2D aTx, string aName)
			{
			Set (aCenterPoint, aTx, aName);
			}

		///<summary>Constructor</summary>
		public GmSprite (GmSprite aItem)
			{
			Set (aItem);
			}

		///<summary>Resets an object</summary>
		public void Reset ()
			{
			mScreenArea = new Microsoft.Xna.Framework.Rectangle (0, 0, 0, 0);
			mCenterVector2 = Vector2.Zero;
			mTx = null;
			mName = "";
			}

		///<summary>Sets an object from the received parameters</summary>
		public void Set (Vector2 aCenterPoint, Texture2D aTx, string aName)
			{
			// The texture is assigned before MoveScreenArea runs, because the rectangle size is
			// taken from the current texture.
			mTx = aTx;
			mCenterVector2 = aCenterPoint;

			MoveScreenArea (aCenterPoint);
			mName = aName;
			}

		///<summary>From the 'new' Vector2 point, set the upper left hand corner of the square.</summary>
		private void MoveScreenArea (Vector2 aCenterPoint)
			{
			// The half size uses integer division before the subtraction. For example a center X
			// of 100 with width 31 gives a left edge of 100 - 15 = 85.
			if (mTx != null)
				mScreenArea = new Microsoft.Xna.Framework.Rectangle (Convert.ToInt32 (aCenterPoint.X - mTx.Width / 2),
																	 Convert.ToInt32 (aCenterPoint.Y - mTx.Height / 2),
																	 mTx.Width, mTx.Height);
			else
				mScreenArea = new Microsoft.Xna.Framework.Rectangle (0, 0, 0, 0);
			}  // end MoveScreenArea

		///<summary>sets an object with the properties of the sent object</summary>
		public void Set (GmSprite from)
			{
			mName = from.mName;
			mCenterVector2 = from.mCenterVector2;
			mTx = from.mTx;

			MoveScreenArea (mCenterVector2);
			}

		///<summary>creates a delimited string with object property values</summary>
		public override string ToString ()
			{
			// Only whether a texture is set is printed, not its contents.
			string text = "null";
			if (mTx != null)
				text = "<set>";

			return "ScreenArea=" + mScreenArea + ", CenterPoint=" + mCenterVector2
				 + ", Tx=" + text + ", Name='" + mName + "'";
			}

		///<summary>Logs the object state at the specified log level</summary>
		public void Logit (string indent, string hdr, LogLevel lvl)
			{
			string text = "null";
			if (mTx != null)
				text = "<set>";
			logger.Log (lvl, indent + hdr + " ScreenArea=" + mScreenArea + ", CenterPoint=" + mCenterVector2
						+ ", Tx=" + text + ", Name='" + mName + "'");
			}  // endLogit

		///<summary>Logs the object state at the specified log level</summary>
		public void LogitL (string indent, string hdr, LogLevel lvl)
			{
			string text = "null";
			if (mTx != null)
				text = "<set>";
			logger.Log (lvl, indent + hdr + " ScreenArea=" + mScreenArea + ", CenterPoint=" + mCenterVector2
						+ ", Tx=" + text + ", Name='" + mName + "'");
			}

		///<summary>serializes a GmSprite object to a string</summary>
		public string ToXML ()
			{
			try
				{
				XmlSerializer xs = new XmlSerializer (typeof (GmSprite));
				StringWriter xmlWriter = new StringWriter ();
				xs.Serialize (xmlWriter, this);
				// StringWriter reports UTF-16, so the XML header declares utf-16 even though a
				// .NET string is returned.
				return xmlWriter.ToString ();

				} catch (Exception e)
				{
				logger.Error ("GmSprite.ToXML: Exception '" + e + "'");
				throw new Exception ("GmSprite_ToXML", e);
				}
			}

		///<summary>deserializes a GmSprite object from an xml string to a new instance</summary>
		public GmSprite FromXML (string xml)
			{
			GmSprite aObject = null;
			if (xml != null && xml.Length > 0)
				{
				try
					{
					XmlSerializer xs = new XmlSerializer (typeof (GmSprite));
					StringReader xmlReader = new StringReader (xml);
					XmlReaderSettings settings = new XmlReaderSettings ();
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					// Texture2D cannot be rebuilt from XML, and ScreenArea is not recomputed here.
					// The caller has to reattach a texture and set the center again.
					aObject = (GmSprite)xs.Deserialize (XmlReader.Create (xmlReader, settings));

					} catch (Exception e)
					{
					logger.Error ("GmSprite.FromXML: Got exception '" + e + "'");
					throw new Exception ("GmSprite_FromXML", e);
					}
				}
			return aObject;
			}  // end FromXML

		///<summary>Return vector2 of ScreenArea upper left hand corner.</summary>
		public Microsoft.Xna.Framework.Vector2 GetUpperLeft ()
			{
			return new Microsoft.Xna.Framework.Vector2 (mScreenArea.X, mScreenArea.Y);
			}  // end GetUpperLeft

		///<summary>Answers whether the specified XNA coordinates is contains inside.</summary>
		public bool Contains (int aX, int aY)
			{
			return mScreenArea.Contains (aX, aY);
			}  // end Contains		

		///<summary>Draw the object on the received drawing surface</summary>
		public void Draw (SpriteBatch aSpriteBatch)
			{
			// Draws the texture stretched to ScreenArea with no tint. A null texture makes
			// SpriteBatch throw.
			aSpriteBatch.Draw (mTx, mScreenArea, Microsoft.Xna.Framework.Color.White);
			}  // end Draw
		}
	} // end namespace MidaRo.QuadaTor
