/*
 * A named rectangle on a sprite sheet, with copy helpers, NLog output and an XML round trip
 * through XmlSerializer. XmlSerializer uses the public parameterless constructor and the public
 * Name and Rect properties. ToXML and FromXML log any failure and rethrow it wrapped in a new
 * Exception.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using NLog;

namespace MidaRo.QuadaTor
{
    [Serializable]
    public class SpriteSheetItem
    {
        public static String CLASS_NAME = typeof(SpriteSheetItem).ToString();

        private static Logger logger = LogManager.GetCurrentClassLogger();

        #region Members
        private String mName;
        private Rectangle mRect;
        #endregion

        #region Constructors
        /// <summary>
        /// Starts with an empty name and Rectangle.Empty.
        /// </summary>
        public SpriteSheetItem()
        {
            Reset();
        }

        public SpriteSheetItem(String aName, Rectangle aRect)
        {
            Set(aName, aRect);
        }

        public SpriteSheetItem(SpriteSheetItem aItem)
        {
            Set(aItem);
        }
        #endregion

        #region Accessors
        public Rectangle Rect
        {
            get { return mRect; }
            set { mRect = value; }
        }

        public String Name
        {
            get { return mName; }
            set { mName = value; }
        }
        #endregion

        #region Methods
        public void Reset()
        {
            mRect = Rectangle.Empty;
            mName = "";
        }

        public void Set(String aName, Rectangle aRect)
        {
            mRect = aRect;
            mName = aName;
        }

        public void Set(SpriteSheetItem from)
        {
            // Rectangle is a struct, so the rectangle is copied by value.
            mRect = from.mRect;
            mName = from.mName;
        }

        public override string ToString()
        {
            return "Name='" + mName + "', Rect=" + mRect;
        }

        public void Logit(String hdr, LogLevel lvl)
        {
            logger.Log(lvl, hdr + "Name=" + mName + ", Rect=" + mRect);
        }

        /// <summary>
        /// Writes the same message as Logit.
        /// </summary>
        public void LogitL(String hdr, LogLevel lvl)
        {
            logger.Log(lvl, hdr + "Name=" + mName + ", Rect=" + mRect);
        }

        public String ToXML()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SpriteSheetItem));
                StringWriter writer = new StringWriter();
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
            catch (Exception e)
            {
                logger.Error("SpriteSheetItem.ToXML: Exception '" + e + "'");
                throw new Exception("SpriteSheetItem_ToXML", e);
            }
        }

        /// <summary>
        /// Returns a new item and leaves this instance unchanged. A null or empty string gives
        /// null.
        /// </summary>
        public SpriteSheetItem FromXML(String xml)
        {
            SpriteSheetItem item = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SpriteSheetItem));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Prohibiting DTDs and removing the resolver makes any DTD in the text fail
                    // instead of being processed.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    XmlReader reader = XmlReader.Create(new StringReader(xml), settings);
                    item = (SpriteSheetItem)serializer.Deserialize(reader);
                }
                catch (Exception e)
                {
                    logger.Error("SpriteSheetItem.FromXML: Got exception '" + e + "'");
                    throw new Exception("SpriteSheetItem_FromXML", e);
                }
            }
            return item;
        }
        #endregion
    }
}
