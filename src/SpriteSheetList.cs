/// @file SpriteSheetList.cs
/// @brief SpriteSheetList adds a name field to a Rectangle, meant for defining Items in spritesheet
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml; 
using System.IO;
using Microsoft.Xna.Framework;
using NLog;

namespace MidaRo.QuadaTor
{
  /// @brief SpriteSheetList has filename and a list of SpriteSheetItem's meant for defining Items in spritesheet
  [System.Serializable]
  public class SpriteSheetList
  {
    public static string CLASS_NAME = typeof(SpriteSheetList).Name;
    private static Logger logger = LogManager.GetCurrentClassLogger();
    //------------------------------------------------------------------------
    // protected data members
    //------------------------------------------------------------------------
    private String mFileName;
    /// <summary>
    /// Items are stored by reference: AddItem does not copy, but Set makes deep copies through the
    /// SpriteSheetItem copy constructor.
    /// </summary>
    private List<SpriteSheetItem> mTheList;
    /// <summary>
    /// -1 means no current item; IncrIdx moves it to 0 on the first call.
    /// </summary>
    private int mCurIdx;
    //------------------------------------------------------------------------
    // public accessors and data manipulation
    //------------------------------------------------------------------------
    public String FileName
    {
      get { return mFileName; }
      set { mFileName = value; }
    }
    public List<SpriteSheetItem> TheList
    {
      get { return mTheList; }
      set { mTheList = value; }
    }
    public int CurIdx
    {
      get { return mCurIdx; }
      set { mCurIdx = value; }
    }
    ////------------------------------------------------------------------------
    //// public constructors
    ////------------------------------------------------------------------------
    public SpriteSheetList()
    {
      Reset(); // members have to be initialized some how
    }

    public SpriteSheetList(String aFileName)
    {
      Reset();
      mFileName = aFileName;
    }

    public SpriteSheetList(SpriteSheetList aList)
    {
      Set(aList);
    }
    ////------------------------------------------------------------------------
    //// core member methods
    ////------------------------------------------------------------------------
    public void Reset()
    {
      mFileName = "";
      mTheList = new List<SpriteSheetItem>();
      mCurIdx = -1;
    }

    public void Set(SpriteSheetList from)
    {
      // A new list is created instead of clearing the old one, so callers that still hold the old
      // TheList keep their previous contents.
      mTheList = new List<SpriteSheetItem>(); // whether empty or not, reset contents
      // mFilename and mCurIdx are not in mTheList
      mFileName = from.mFileName;
      // CurIdx is copied as it is and not checked against the new item count.
      mCurIdx = from.mCurIdx;
      // copy each item from aList
      for (int i = 0; i < from.mTheList.Count; i++)
      {
        // Each item is copied, so later edits to the source list's items do not affect this list.
        mTheList.Add(new SpriteSheetItem(from.mTheList[i]));
      }
    }
    ////------------------------------------------------------------------------
    //// public methods
    ////------------------------------------------------------------------------
    public void AddItem(SpriteSheetItem item)
    {
      // Null and duplicate names are accepted; FindName and GetName return only the first match.
      mTheList.Add(item);
    }
    // return cardinality of list
    public int GetCount()
    {
      return mTheList.Count;
    }
    //------------------------------------------------------------------------
    // get item at index
    public SpriteSheetItem GetItem(int idx)
    {
      if (idx < 0 || idx >= mTheList.Count)
      {
        return null;
      }
      return mTheList[idx];
    }
    //------------------------------------------------------------------------
    // remove item at index, return true if worked
    public bool RemoveAt(int aIdx)
    {
      if (aIdx < 0 || aIdx >= mTheList.Count)
      {
        return false;
      }
      mTheList.RemoveAt(aIdx);
      return true;
    }
    //------------------------------------------------------------------------
    // name lookup, return -1 if can't find name, other the idx
    public int FindName(String aName)
    {
      for (int i = 0; i < mTheList.Count; i++)
      {
        SpriteSheetItem item = mTheList[i];
        if (item.Name == aName)
        {
          return i;
        }
      }
      return -1; // didn't find any
    }
    //------------------------------------------------------------------------
    ///< @brief  name lookup, return null if can't find name, other the ref to the item
    public SpriteSheetItem GetName(String aName)
    {
      for (int i = 0; i < mTheList.Count; i++)
      {
        SpriteSheetItem item = mTheList[i];
        if (item.Name == aName)
        {
          return item;
        }
      }
      return null; // didn't find any
    }
    //------------------------------------------------------------------------
    ///< @brief move mCurIdx to the next position, start if past end
    public void IncrIdx()
    {
      // An index outside the range, such as after a removal, restarts at 0. On an empty list it
      // still becomes 0, which is not a valid index.
      if (mCurIdx < 0 || mCurIdx >= GetCount())
      {
        mCurIdx = 0;
        return;
      }
      mCurIdx++;
      // Wraps around, so with three items the index goes 0, 1, 2, 0.
      if (mCurIdx >= GetCount())
      {
        mCurIdx = 0;
      }
    }
    ////------------------------------------------------------------------------
    //// ToString
    ////------------------------------------------------------------------------
    ///< @brief ToShortString
    public String ToShortString()
    {
      String ret;
      ret = "FileName=[" + mFileName + "], CurIdx="+ mCurIdx + ", item count=" + 
        mTheList.Count<SpriteSheetItem>();
      return ret;
    }
    //------------------------------------------------------------------------
    ///< @brief ToString converts all members to a string and returns the string
    public override String ToString()
    {
      String ret = "SpriteSheetList FileName=[" + mFileName + "], CurIdx=" + mCurIdx + "\r\n";
      ret += "item count=" + mTheList.Count<SpriteSheetItem>() + "\r\n";
      for (int i = 0; i < mTheList.Count<SpriteSheetItem>(); i++)
      {
        ret += "[" + i + "]:" + mTheList[i].ToString() + "\r\n";
      }
      ret += "End of SpriteSheetList";
      return ret;
    }
    //------------------------------------------------------------------------
    ///< @brief Logit writes toString to the log
    public void Logit(String indent, String hdr, LogLevel lvl)
    {
      logger.Log(lvl, indent + hdr + " SpriteSheetList: FileName='" + mFileName + "', CurIdx=" + mCurIdx + 
        ", item count=" + mTheList.Count<SpriteSheetItem>() + ":");
      for (int i = 0; i < mTheList.Count<SpriteSheetItem>(); i++)
      {
        SpriteSheetItem item = mTheList[i];
        item.Logit(indent + "[" + i + "]:", lvl);
      }
      logger.Log(lvl, indent + "End of SpriteSheetList\r\n");
    }
    //------------------------------------------------------------------------
    ///< @brief LogitL writes toString to the log
    public void LogitL(String indent, String hdr, LogLevel lvl)
    {
      logger.Log(lvl, indent + hdr + " SpriteSheetList: FileName='" + mFileName + "', CurIdx=" + mCurIdx +
        ", item count=" + mTheList.Count<SpriteSheetItem>() + ":");
      for (int i = 0; i < mTheList.Count<SpriteSheetItem>(); i++)
      {
        SpriteSheetItem item = mTheList[i];
        item.LogitL(indent + "[" + i + "]:", lvl);
      }
      logger.Log(lvl, indent + "End of SpriteSheetList\r\n");
    }
    //----------------------------------------------------------------------------
    ///< @brief To XML, Serialize, convert it to a string and return the string.
    ///<        NOTE: must get MemoryStream and write as formatted UTF 8, otherwise 
    ///<              serializer claims the utf-8 in the basename is invalid in xml
    public String ToXML()
    {
      try
      {
        MemoryStream m = new MemoryStream();
        XmlSerializer xs = new XmlSerializer(typeof(SpriteSheetList));
        // Writes to a byte stream with explicit UTF-8 and no byte-order mark, so the declaration
        // says utf-8 and FromXML reads the string back; a StringWriter would declare utf-16.
        XmlTextWriter newWriter = new XmlTextWriter(m, new UTF8Encoding(false));

        newWriter.Formatting = Formatting.Indented;
        newWriter.Indentation = 2;

        // Serialize using the XmlTextWriter.
        xs.Serialize(newWriter, this);
        // The writer is not flushed before the buffer is read, so any output still buffered inside
        // it would be missing from the result.
        return UTF8ByteArrayToString(m.ToArray());
      }
      catch (Exception e)
      {
        logger.Error("SpriteSheetList.ToXML: Exception '" + e + "'");
        throw new Exception("SpriteSheetList_ToXML", e);
      }
    }
    //----------------------------------------------------------------------------
    ///< @brief convert array of utf-8 bytes to string
    private static String UTF8ByteArrayToString(Byte[] characters)
    {
      UTF8Encoding encoding = new System.Text.UTF8Encoding();
      String constructedString = encoding.GetString(characters);
      return constructedString;
    }
    //----------------------------------------------------------------------------
    ///< @brief From XML, Serialize, convert it to a string and return the string
    public SpriteSheetList FromXML(String xml)
    {
      // Returns null for null or empty text, and ReadFile then passes that null to Set, which
      // throws.
      SpriteSheetList ret = null;
      if (xml != null && xml.Length > 0)
      {
        try
        {
          System.Xml.Serialization.XmlSerializer ser =
              new System.Xml.Serialization.XmlSerializer(typeof(SpriteSheetList));
          ret = (SpriteSheetList)ser.Deserialize(new StringReader(xml));
        }
        catch (Exception e)
        {
          logger.Error("SpriteSheetList.FromXML: Got exception '" + e + "'");
          throw new Exception("SpriteSheetList_FromXML", e);
        }
      }
      return ret;
    }
    //----------------------------------------------------------------------------
    ///< @brief WriteFile writes xml data to file
    public bool WriteFile(String fileName)
    {
      try
      {
        // Overwrites an existing file. The file is opened only after ToXML has succeeded, so a
        // failed write leaves it as it was; the writer is closed at the end of the block.
        String xml = ToXML();
        using System.IO.StreamWriter write = new System.IO.StreamWriter(fileName);
        write.Write(xml);
        write.Close();
      }
      catch (Exception e)
      {
        logger.Error(CLASS_NAME + ".WriteFile: Got exception '" + e + "'");
        return false;
      }
      return true;
    }
    //----------------------------------------------------------------------------
    ///< @brief ReadFile reads xml data from file
    public bool ReadFile(String fileName)
    {
      try
      {
        System.IO.StreamReader read = new System.IO.StreamReader(fileName);
        String xml = read.ReadToEnd();
        read.Close();
        // The file contents fully replace this list, including FileName and CurIdx, with deep
        // copies of the loaded items.
        Set(FromXML(xml));
      }
      catch (Exception e)
      {
        logger.Error(CLASS_NAME + ".ReadFile: Got exception '" + e + "'");
        return false;
      }
      return true;
    }
    //----------------------------------------------------------------------------
    ///< @brief Tester
    public static bool Tester()
    {
      // A SpriteSheetItem
      SpriteSheetItem item1 = new SpriteSheetItem();
      logger.Info(CLASS_NAME + ".Tester:2: empty ui1='" + item1.ToString() + "'");
      // A second SpriteSheetItem
      SpriteSheetItem item2 = new SpriteSheetItem("name2", new Rectangle(1, 1, 100, 100));
      item2.Logit(CLASS_NAME + ".Tester:3: gi2:", LogLevel.Info);
      // copy constructor
      item1 = new SpriteSheetItem(item2);
      item1.Name = "SpriteSheetItem 1"; // overwrite name from item2
      item1.LogitL(CLASS_NAME + ".Tester:3.5: gi1:", LogLevel.Info);
      // A third SpriteSheetItem
      SpriteSheetItem item3 = new SpriteSheetItem("SpriteSheetItem 3", new Rectangle(200, 200, 100, 100));
      item3.LogitL(CLASS_NAME + ".Tester:3.7: ui3:", LogLevel.Info);
      // A SpriteSheetList with one Item
      SpriteSheetList list1 = new SpriteSheetList("File1");
      list1.AddItem(item1);
      list1.Logit("  ", CLASS_NAME + ".Tester:4: 1 item list:", LogLevel.Info);
      // copy ctor for SpriteSheetList
      SpriteSheetList list2 = new SpriteSheetList(list1);
      // Renaming list2 leaves list1 unchanged because the copy constructor made a separate list.
      list2.FileName = "File2";
      list2.AddItem(item2);
      list2.AddItem(item3);
      logger.Info(CLASS_NAME + ".Tester:4.5: 3 item list='" + list2.ToString());
      // find "SpriteSheetItem 1"
      int found = list2.FindName("SpriteSheetItem 1");
      if (found < 0)
      {
        logger.Info(CLASS_NAME + ".Tester: FindName(2) failed, returning false");
        return false;
      }
      int notFound = list2.FindName("SpriteSheetItem 10");
      if (notFound >= 0)
      {
        logger.Info(CLASS_NAME + ".Tester: FindName(10) succeeded, returning false");
        return false;
      }
      // remove item #1
      bool worked = list2.RemoveAt(found);
      if (!worked)
      {
        logger.Warn(CLASS_NAME + ".Tester: gl2.RemoveAt(" + found + ") failed, returning false");
        return false;
      }
      list2.LogitL("  ", CLASS_NAME + ".Tester:5: After remove, gl2:", LogLevel.Info);
      if (false == list2.WriteFile("sheetlist.xml"))
      {
        logger.Error(CLASS_NAME + ".Tester: gl2.WriteFile(sheetlist.xml) failed, returning false");
        return false;
      }
      // This reads back into list1 and replaces its single item with the two items left in list2.
      if (false == list1.ReadFile("sheetlist.xml"))
      {
        logger.Error(CLASS_NAME + ".Tester: gl1.ReadFile(sheetlist.xml) failed, returning false");
        return false;
      }
      list1.LogitL("  ", CLASS_NAME + ".Tester:6: After ReadFile, gl1:", LogLevel.Info);
      return true;
    }
    //------------------------------------------------------------------------
    ///< @brief LoadFromDirectory reads every *strip.xml file in aDir into aList
    public static bool LoadFromDirectory(String aDir, List<SpriteSheetList> aList)
    {
      // The caller's list is cleared first, even when the directory does not exist.
      aList.Clear();
      if (!Directory.Exists(aDir))
      {
        return false;
      }
      SpriteSheetList sheetList = null;
      // Only files whose names end in "strip.xml" are loaded, and subdirectories are not searched.
      String[] files = System.IO.Directory.GetFiles(aDir, "*strip.xml", SearchOption.TopDirectoryOnly);
      foreach (String sfilename in files)
      {
        sheetList = new SpriteSheetList();
        // A file that fails to load is logged and skipped, and does not stop the loop.
        if (!sheetList.ReadFile(sfilename))
        {
          logger.Error("LoadFromDirectory: Failed to load '" + sfilename + "', skipping");
        }
        else
        {
          aList.Add(sheetList);
        }
      }
      // Returns false when nothing loaded, even if the directory exists.
      if (aList.Count < 1)
      {
        return false;
      }
      return true;
    }
    //------------------------------------------------------------------------
    ///< @brief GetSslFromFileBaseName strips off the path and the extension from the filename
    public static SpriteSheetList GetSslFromFileBaseName(List<SpriteSheetList> aList, String aBaseName)
    {
      // Matches on the base name only, ignoring directory, extension and case. For example,
      // "a/Hero.xml" matches a FileName of "hero.png". Only the first match is returned.
      String baseName = Path.GetFileNameWithoutExtension(aBaseName).ToLower();
      foreach (SpriteSheetList sheetList in aList)
      {
        String tempName = Path.GetFileNameWithoutExtension(sheetList.FileName).ToLower();
        if (baseName == tempName)
        {
          return sheetList;
        }
      }
      return null;
    }
    //------------------------------------------------------------------------
    public static void LogSslList(List<SpriteSheetList> aList, String aHeader, LogLevel aLevel)
    {
      if (aList == null)
      {
        logger.Log(aLevel, aHeader + " LogSslList is null");
        return;
      }
      if (aList.Count < 1)
      {
        logger.Log(aLevel, aHeader + " LogSslList is empty");
        return;
      }
      logger.Log(aLevel, aHeader + " List has " + aList.Count + "items:");
      for (int i = 0; i < aList.Count; i++)
      {
        SpriteSheetList sheetList = aList[i];
        logger.Log(aLevel, "[" + i + "]:" + sheetList.ToShortString());
      }
    }
  } // end of public class SpriteSheetList
} // namespace MidaRo.QuadaTor
