/// @file ColorItem.cs
/// @ingroup Graphics
/// @brief Small class to hold colors, compressed and in 3 different forms
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NLog;

namespace MidaRo.QuadaTor
{
  /// @brief Small class to hold colors, compressed and in 3 different forms
  [System.Serializable]
  public class ColorItem
  {
    /// <summary>
    /// typeof(...).ToString() gives the namespace-qualified name, so log lines carry
    /// "MidaRo.QuadaTor.ColorItem".
    /// </summary>
    public static string CLASS_NAME = typeof(ColorItem).ToString();
    private static Logger logger = LogManager.GetCurrentClassLogger();

    //------------------------------------------------------------------------
    // protected data members
    //------------------------------------------------------------------------
    private string mCompressed;
    //------------------------------------------------------------------------
    // public accessors and data manipulation
    //------------------------------------------------------------------------
    public string Compressed
    {
      get { return mCompressed; }
      // Compressed is the only member XmlSerializer writes, because the other public properties
      // are XmlIgnore. The setter only stores the text; Uncompress must be called afterwards to
      // update Name, the channels and ColorValue.
      set { mCompressed = value; } // Compressed must be set first
    }

    //------------------------------------------------------------------------
    // protected data members
    //------------------------------------------------------------------------
    private string mName;
    private int mRed;
    private int mGreen;
    private int mBlue;
    /// <summary>
    /// mColor is set by Compress and Uncompress, so after the constructors, Reset or Set it
    /// follows Red, Green and Blue.
    /// </summary>
    private Color mColor;
    //------------------------------------------------------------------------
    // public accessors and data manipulation
    //------------------------------------------------------------------------
    [XmlIgnore]
    public string Name
    {
      get { return mName; }
      set { mName = value; }
    }
    [XmlIgnore]
    public int Red
    {
      get { return mRed; }
      // Setting a channel leaves Compressed and ColorValue unchanged until Compress is called.
      set { mRed = value; }
    }
    [XmlIgnore]
    public int Green
    {
      get { return mGreen; }
      set { mGreen = value; }
    }
    [XmlIgnore]
    public int Blue
    {
      get { return mBlue; }
      set { mBlue = value; }
    }
    [XmlIgnore]
    public Color ColorValue
    {
      get { return mColor; }
      // Setting ColorValue does not change Red, Green, Blue or Compressed, and the next Compress
      // overwrites it from the channels.
      set { mColor = value; }
    }
    ////------------------------------------------------------------------------
    //// public constructors
    ////------------------------------------------------------------------------
    public ColorItem()
    {
      // XmlSerializer also uses this constructor, so a deserialized item starts as black with
      // Compressed "black:0:0:0" before its own Compressed text is assigned.
      Reset(); // members have to be initialized some how
    }

    public ColorItem(String aName, int aRed, int aGreen, int aBlue)
    {
      Set(aName, aRed, aGreen, aBlue);
    }

    public ColorItem(ColorItem aItem)
    {
      // Copies the name and channels, then rebuilds Compressed and ColorValue from them; a null
      // aItem throws NullReferenceException.
      Set(aItem);
    }
    ////------------------------------------------------------------------------
    //// core member methods
    ////------------------------------------------------------------------------
    public void Reset()
    {
      mName = "black";
      mRed = 0;
      mGreen = 0;
      mBlue = 0;
      Compress();
    }

    /// <summary>
    /// Any int is stored as given; the channels are not range-checked here.
    /// </summary>
    public void Set(String aName, int aRed, int aGreen, int aBlue)
    {
      mName = aName;
      mRed = aRed;
      mGreen = aGreen;
      mBlue = aBlue;
      // Compress keeps mCompressed and mColor in step with the fields; mCompressed is the only
      // part that is saved to XML.
      Compress();
    }

    public void Set(ColorItem from)
    {
      mName = from.mName;
      mRed = from.mRed;
      mGreen = from.mGreen;
      mBlue = from.mBlue;
      Compress();
    }
    ////------------------------------------------------------------------------
    //// public methods
    ////------------------------------------------------------------------------
    public override String ToString()
    {
      return "Compressed='" + mCompressed + "', Name='" + mName + "', Red=" + mRed + ", Green=" + mGreen + ", Blue='" +
        mBlue + ", Color=" + mColor.ToString();
    }

    public void Logit(String indent, String hdr, LogLevel lvl)
    {
      logger.Log(lvl, indent + hdr + " Compressed='" + mCompressed +
        "', Name='" + mName + "', Red=" + mRed + ", Green=" + mGreen + ", Blue=" + mBlue + ", Color=" + mColor.ToString());
    }

    public void LogitL(String indent, String hdr, LogLevel lvl)
    {
      // Only the compressed text is logged here, while Logit logs every field.
      logger.Log(lvl, indent + hdr + " Compressed='" + mCompressed + "'");
    }

    public String ToXML()
    {
      try
      {
        XmlSerializer xs = new XmlSerializer(typeof(ColorItem));
        StringWriter sw = new StringWriter();
        // Because a StringWriter is used, the XML declaration names utf-16; the body holds only
        // the Compressed element.
        xs.Serialize(sw, this);
        return sw.ToString();
      }
      catch (Exception e)
      {
        logger.Error("ColorItem.ToXML: Exception '" + e + "'");
        throw new Exception("ColorItem_ToXML", e);
      }
    }

    /// <summary>
    /// Returns a new item and leaves this one unchanged; null or empty xml returns null. The
    /// result's Name and channels stay at the black defaults until Uncompress is called on it.
    /// </summary>
    public ColorItem FromXML(String xml)
    {
      ColorItem ret = null;
      if (xml != null && xml.Length > 0)
      {
        try
        {
          XmlSerializer ser = new XmlSerializer(typeof(ColorItem));
          ret = (ColorItem)ser.Deserialize(new StringReader(xml));
        }
        catch (Exception e)
        {
          logger.Error("ColorItem.FromXML: Got exception '" + e + "'");
          throw new Exception("ColorItem_FromXML", e);
        }
      }
      return ret;
    }
    ////------------------------------------------------------------------------
    //// internal methods
    ////------------------------------------------------------------------------
    public void Compress()
    {
      // Example: name "red" with 255, 0, 0 gives "red:255:0:0". A name containing ':' adds fields,
      // and Uncompress then rejects the text.
      mCompressed = mName + ":" + mRed + ":" + mGreen + ":" + mBlue;
      mColor = new Color(mRed, mGreen, mBlue);
    }

    public void Uncompress()
    {
      char[] delim = new char[1];
      delim[0] = ':';
      String[] fld = mCompressed.Split(delim);
      // Exactly four fields are accepted; any other count resets to black, which also replaces
      // mCompressed with "black:0:0:0".
      if (fld.Length != 4)
      {
        logger.Error(CLASS_NAME + ".Uncompress: ColorItem '" + mCompressed + "' has wrong num of fields (" + fld.Length + "), reseting");
        Reset();
        return;
      }
      try
      {
        mName = fld[0];
        // A field that is not an integer makes Parse throw; the outer catch then resets
        // everything, including the mName already assigned above.
        mRed = Int32.Parse(fld[1]);
        mGreen = Int32.Parse(fld[2]);
        mBlue = Int32.Parse(fld[3]);
        try
        {
          // A failure building the Color only turns ColorValue black; the parsed channels and
          // mCompressed are kept.
          mColor = new Color(mRed, mGreen, mBlue);
        }
        catch (Exception exxx)
        {
          logger.Error("ColorItem.Uncompress: RGB(" + mRed + "," + mGreen + "," + mBlue + ") got ex:" + exxx);
          mColor = Color.Black;
        }
          
      }
      catch (Exception ex)
      {
        logger.Error(CLASS_NAME + ".Uncompress: got ex:" + ex + ", resetting");
        Reset();
      }
    }
  } // end of public class ColorItem
} // namespace MidaRo.QuadaTor
