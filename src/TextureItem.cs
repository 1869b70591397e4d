/// @file TextureItem.cs
/// @ingroup Graphics
/// @brief Small class to hold textures, string name and the derived texture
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
  /// @brief Small class to hold textures, string name and the derived texture
  [System.Serializable]
  public class TextureItem
  {
    /// <summary>
    /// Name gives just "TextureItem", without the namespace, as the log prefix.
    /// </summary>
    public   static string CLASS_NAME = typeof(TextureItem).Name;
    private static Logger logger = LogManager.GetCurrentClassLogger();
    //------------------------------------------------------------------------
    // protected data members
    //------------------------------------------------------------------------
    private ContentManager mCM;
    /// <summary>
    /// mCM and mDirectory are private, so XmlSerializer does not write them; only ContentName
    /// reaches the XML.
    /// </summary>
    private String mDirectory;
    private String mContentName;
    private Texture2D mTexture;
    //------------------------------------------------------------------------
    // public accessors and data manipulation
    //------------------------------------------------------------------------
    public String ContentName
    {
      get {return mContentName;}
      // Changing the name does not reload the texture; SetDerived has to be called for that.
      set {mContentName = value;}
    }
    [XmlIgnore]
    public Texture2D TextureValue
    {
      get {return mTexture;}
      set {mTexture = value;}
    }

    //------------------------------------------------------------------------
    // public constructors
    //------------------------------------------------------------------------
    public TextureItem()
    {
      // Leaves no content manager, empty names and a null texture, since SetDerived(null) with an
      // empty name assigns the null default.
      Reset(); // members have to be initialized some how
    }

    public TextureItem(Texture2D aTexture, String aContentName, Texture2D aDefault)
    {
      // This constructor loads nothing and leaves the content manager null, so a later SetDerived
      // with a non-empty name cannot load and falls back to its default.
      Reset();
      mTexture = aTexture;
      if (mTexture == null)
      {
        mTexture = aDefault;
      }
      mContentName = aContentName;
    }

    public TextureItem(ContentManager aCM, String aDirectory, String aContentName, Texture2D aDefault)
    {
      // Loads the texture at once through aCM.
      Set(aCM, aDirectory, aContentName, aDefault);
    }

    public TextureItem(TextureItem aItem)
    {
      Set(aItem);
    }
    //------------------------------------------------------------------------
    // core member methods
    //------------------------------------------------------------------------
    public void Reset()
    {
      mCM = null;
      mDirectory = "";
      mContentName = "";
      SetDerived(null);
    }

    public void Set(ContentManager aCM, String aDirectory, String aContentName, Texture2D aDefault)
    {
      mCM = aCM;
      mDirectory = aDirectory;
      mContentName = aContentName;
      SetDerived(aDefault);
    }

    public void Set(TextureItem from)
    {
      mCM = from.mCM;
      mDirectory = from.mDirectory;
      mContentName = from.mContentName;
      // The source texture is passed only as the fallback: the texture is loaded again through the
      // copied manager and path, and from.mTexture is used only when the name is empty or the load
      // fails.
      SetDerived(from.mTexture);
    }

    public void SetDerived(Texture2D aDefault)
    {
      try
      {
        // An empty or null name takes aDefault without touching the content manager.
        if (mContentName == null || mContentName.Length < 1)
        {
          mTexture = aDefault;
          return;
        }
        // The asset name joins directory and name with '/', so "Textures" and "grass" give
        // "Textures/grass", and an empty directory gives "/grass". ContentManager caches loads by
        // asset name, so the texture is held by that manager.
        mTexture = mCM.Load<Texture2D>(mDirectory + "/" + mContentName);
      }
      catch (Exception )
      {
        logger.Error(CLASS_NAME + ".SetDerived: Can't load '" + mContentName + "', setting mTexture to default");
        mTexture = aDefault;
      }
    }
    //------------------------------------------------------------------------
    // public methods
    //------------------------------------------------------------------------
    public override String ToString()
    {
      // Only whether a texture is present is reported, not which one.
      String tname = (mTexture != null) ? "(set)" : "(null)";
      return "Directory=" + mDirectory + ", Content='" + mContentName + "', Texture=" + tname;
    }

    public void Logit(String indent, String hdr, LogLevel lvl)
    {

        String tname = (mTexture != null) ? "(set)" : "(null)";
        logger.Log(lvl, indent + hdr + "Directory='" + mDirectory + "', Content='" + mContentName + "', Texture=" + tname);
    }

    public void LogitL(String indent, String hdr, LogLevel lvl)
    {
        String tname = (mTexture != null) ? "(set)" : "(null)";
        logger.Log(lvl, indent + hdr + " Content='" + mContentName + ", Texture=" + tname);
    }

    /// <summary>
    /// Only ContentName is written; the texture is XmlIgnore.
    /// </summary>
    public String ToXML()
    {
      try
      {
        XmlSerializer xs = new XmlSerializer(typeof(TextureItem));
        StringWriter sw = new StringWriter();
        // The XML declaration names utf-16 because of the StringWriter.
        xs.Serialize(sw, this);
        return sw.ToString();
      }
      catch (Exception e)
      {
        logger.Error(CLASS_NAME + ".ToXML: Exception '" + e + "'");
        throw new Exception(CLASS_NAME + ".ToXML", e);
      }
    }

    public TextureItem FromXML(String xml)
    {
      TextureItem ret = null;
      // Null or empty xml returns null. Otherwise the item comes from the parameterless
      // constructor with only ContentName filled in, so it has no content manager and a null
      // texture until Set supplies a manager.
      if (xml != null && xml.Length > 0)
      {
        try
        {
          XmlSerializer ser = new XmlSerializer(typeof(TextureItem));
          ret = (TextureItem)ser.Deserialize(new StringReader(xml));
        }
        catch (Exception e)
        {
          logger.Error(CLASS_NAME + ".FromXML: Got exception '" + e + "'");
          throw new Exception(CLASS_NAME + ".FromXML", e);
        }
      }
      return ret;
    }

  } // end of public class TextureItem
} // namespace MidaRo.QuadaTor
