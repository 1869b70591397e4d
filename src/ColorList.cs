using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using NLog;

namespace MidaRo.QuadaTor
{
    /// <summary>
    /// Collection of 'ColorItem' objects. 
    /// Example:
    /// ColorList colorList = new ColorList();
    /// </summary>
    [Serializable]
    public class ColorList
    {
        /// <summary>
        /// CLASS_NAME holds the full type name and is used in log messages.
        /// </summary>
        public static String CLASS_NAME = typeof(ColorList).ToString();
	    private static Logger logger = LogManager.GetCurrentClassLogger();

        /*******************************/
        /****** ACCESSORS and MUTATORS */
        /*******************************/

        private List<ColorItem> mTheList;
        /// <summary>
        /// Callers get the live list rather than a copy, so changes through it bypass AddItem and
        /// RemoveAt. Setting it to null makes every other member throw.
        /// </summary>
        public List<ColorItem> TheList
        {
            get { return this.mTheList; }
            set { this.mTheList = value; }
        }


        /// <summary>
        /// XNA2.0: This is the default constructor. 
        /// </summary>
        public ColorList() { this.Reset(); }

        /// <summary>
        /// XNA2.0: This is the copy constructor.
        /// </summary>
        public ColorList( ColorList aList ) { this.Set( aList ); }

        /// <summary>
        /// XNA2.0: This method is used to reset this object to empty.
        /// </summary>
        public void Reset() 
        {
            // A fresh list rather than Clear(), so a list handed out earlier through TheList keeps
            // its items.
            mTheList = new List<ColorItem>();
        }

        /// <summary>
        /// XNA2.0: This method is used to set this object from another object.
        /// </summary>
        /// <param name="from"></param>
        public void Set( ColorList from )
        {
            // Initialize the list
            this.mTheList = new List<ColorItem>();

            // Each item is copied, so later changes to items in 'from' do not show up here. A null
            // 'from' throws here.
            for ( int i = 0; i < from.mTheList.Count; i++ )
            {
                this.mTheList.Add( new ColorItem( from.mTheList[i] ) );
            }

            return;
        }

        /// <summary>
        /// XNA4.0: Adds the item to the end of the list.
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(ColorItem item)
        {
            // Stores the caller's reference without a copy, and null and duplicate names are
            // accepted.
            this.mTheList.Add(item);
        }

        /// <summary>
        /// XNA2.0: Gets the number of items in the ColorItem list.
        /// </summary>
        public int GetCount() { return this.mTheList.Count; }

        /// <summary>
        /// GetItem returns the ColorItem for the specified index.
        /// </summary>
        /// <param name="idx">zero based integer index</param>
        /// <returns>ColorItem</returns>
        public ColorItem GetItem(int idx)
        {
            // An out-of-range index gives null rather than an exception, so callers must check the
            // result.
            if (idx < 0 || idx >= this.mTheList.Count)
            {
                return null;
            }

            return this.mTheList[idx];
        }

        /// <summary>
        /// RemoveAt removes the color from the list.
        /// </summary>
        /// <param name="aIdx">zero based integer index</param>
        /// <returns>true=success; false otherwise.</returns>
        public bool RemoveAt(int aIdx)
        {
            // An out-of-range index leaves the list unchanged and returns false.
            if (aIdx < 0 || aIdx >= this.mTheList.Count)
            {
                return false;
            }

            this.mTheList.RemoveAt(aIdx);
            return true;
        }

        /// <summary>
        /// XNA2.0: Find a ColorItem by its name.
        /// </summary>
        /// <param name="aName"></param>
        /// <returns></returns>
        public int FindName( String aName )
        {
            // Only the first match is returned, so a duplicate name later in the list is never
            // found.
            for ( int idx = 0; idx < this.mTheList.Count; idx++ )
            {
                ColorItem p = this.mTheList[idx];
                // The string comparison is ordinal and case-sensitive, so "Blue" does not match
                // "blue".
                if ( p.Name == aName )
                {
                    return idx;
                }
            }

            return -1;
        }

        /*****************/
        /***** UTILITIES */
        /*****************/

        public override String ToString()
        {
            String dirList = "ColorList item count=" + this.mTheList.Count() + "\r\n";

            for (int idx = 0; idx < this.mTheList.Count(); idx++)
            {
                dirList += "[" + idx + "]:" + this.mTheList[idx].ToString() + "\r\n";
            }
            dirList += "End of ColorList";

            return dirList;
        }

        /// <summary>
        /// The header is prefixed to the count line, and each item is indented two more spaces than
        /// the header. For example, indent "  " gives item lines starting with four spaces.
        /// </summary>
        public void Logit(String indent, String hdr, NLog.LogLevel lvl)
        {
            if (hdr == "")
            {
                logger.Log(lvl, indent + "ColorList: item count=" + this.mTheList.Count() + ":");
            }
            else
            {
                logger.Log(lvl, indent + hdr + " ColorList: item count=" + this.mTheList.Count() + ":");
            }

            for (int idx = 0; idx < this.mTheList.Count(); idx++)
            {
                this.mTheList[idx].Logit(indent + "  ", "[" + idx + "]:", lvl);
            }
            logger.Log(lvl, indent + "End of ColorList");
        }

        /// <summary>
        /// This works like Logit, except that each item is written with its own LogitL.
        /// </summary>
        public void LogitL(String indent, String hdr, NLog.LogLevel lvl)
        {
            if (hdr == "")
            {
                logger.Log(lvl, indent + "ColorList: item count=" + this.mTheList.Count() + ":");
            }
            else
            {
                logger.Log(lvl, indent + hdr + " ColorList: item count=" + this.mTheList.Count() + ":");
            }

            for (int idx = 0; idx < this.mTheList.Count(); idx++)
            {
                this.mTheList[idx].LogitL(indent + "  ", "[" + idx + "]:", lvl);
            }
            logger.Log(lvl, indent + "End of ColorList");
        }

        public String ToXML()
        {
            try
            {
                MemoryStream	 xmlStream	     = new MemoryStream();
                // The whole ColorList, including TheList, is written through its public members.
                XmlSerializer    xmlserializer  = new XmlSerializer( typeof( ColorList ) ); 
                XmlTextWriter    xmlwriter      = new XmlTextWriter( xmlStream, new UTF8Encoding( false ) );      

                xmlwriter.Formatting  = System.Xml.Formatting.Indented;
                xmlwriter.Indentation = 2;

                xmlserializer.Serialize( xmlwriter, this );          

           
                // The encoding above has no UTF-8 preamble, so no byte-order mark is written.
                return UTF8ByteArrayToString( xmlStream.ToArray() );
            }
	        catch (Exception e)
	        {
                logger.Error("ColorList.ToXML: Exception '" + e + "'");
                // The exception is logged and then wrapped, so the caller still sees the failure.
                throw new Exception("ColorList_ToXML", e);
	        }
        }
    
        private static String UTF8ByteArrayToString( byte[] characters )
        {      
            UTF8Encoding encoding = new UTF8Encoding();
            String       constructedString = encoding.GetString(characters);
    
            return constructedString; 
        }

        public ColorList FromXML( String xml )
        {
            ColorList gl = null;

            // A null or empty string gives null, not an empty list.
            if ( xml != null && xml.Length > 0 )
            {
                try
                {
                    XmlSerializer xmlserializer = 
                                new XmlSerializer( typeof( ColorList ) ); 

                    StringReader  xmlstream     = new StringReader( xml );    

                    gl = (ColorList) xmlserializer.Deserialize( xmlstream );
		
                    // Items are always stored compressed by WriteFile, so they are uncompressed as
                    // soon as they are read.
                    gl.Uncompress();
                }
	            catch (Exception e)
	            {
                    logger.Error("ColorList.FromXML: Got exception '" + e + "'");
                    throw new Exception("ColorList_FromXML", e);
	            }
            }

            return gl;
        }

        public Boolean WriteFile( String fileName )
        {
	        try
            {
                // Compression changes the items in this list itself, and they stay compressed
                // after the write. Callers that keep using the list may need Uncompress.
                for ( int idx = 0; idx < this.mTheList.Count(); idx++ )
                {
                    this.mTheList[idx].Compress();
                }
		
                String  xml = ToXML();

                // The file is opened only after ToXML has succeeded, so a failed write leaves it
                // as it was; outputFile is closed at the end of the block.
                using StreamWriter outputFile = new System.IO.StreamWriter( fileName );
                outputFile.Write( xml );

                outputFile.Close();
            }
	        catch ( Exception e )
	        {
                logger.Error(CLASS_NAME + ".WriteFile: Got exception '" + e + "'");
                return false;
	        }
	
            return true;
        }
    

        public Boolean ReadFile( String fileName )
        {
	        try
            {
                StreamReader inputFile = new System.IO.StreamReader( fileName );

                String xmlFile = inputFile.ReadToEnd();

                inputFile.Close();

                // If the file is empty, FromXML returns null and Set throws. That exception is
                // caught below, so the method returns false and the current list is left as it
                // was.
                this.Set( this.FromXML( xmlFile ) );
            }
	        catch ( Exception e )
	        {
                // Every failure is logged and turned into false, so callers only see success or
                // failure.
                logger.Error(CLASS_NAME + ".ReadFile: Got exception '" + e + "'");
                return false;
	        }
	

            return true;
        }

        /// <summary>
        /// Tester method
        /// </summary>
        /// <returns>true if passed, false otherwise</returns>
        public static bool Tester()
        {

            logger.Info("");

            // Empty constructor
            ColorItem gr1 = new ColorItem();
            logger.Info( CLASS_NAME + ".Tester:2: empty pi1='" + gr1.ToString() + "'");

            // Full constructor
            ColorItem gr2 = new ColorItem("blue", 0, 0, 255);
            gr2.Logit("  ", CLASS_NAME + ".Tester:3: pi2:", NLog.LogLevel.Info);

            // Copy constructor
            ColorItem gr3 = new ColorItem(gr2);
            gr3.Name = "dkblue";
            gr3.Blue = 64;
            gr3.Compress();
            gr3.LogitL("  ", CLASS_NAME + ".Tester:3.5: pi3:", NLog.LogLevel.Info);

            // Default constructor
            ColorList gl1 = new ColorList();
            gl1.AddItem(gr1);
            gl1.Logit( "  ", CLASS_NAME + ".Tester:4: 1 item list:", NLog.LogLevel.Info );

            // Copy constructor
            ColorList gl2 = new ColorList ( gl1 );
            gl2.AddItem(gr2);
            gl2.AddItem(gr3);
            logger.Info("  " + CLASS_NAME + ".Tester:4.5: 3 item list='" + gl2.ToString() );

            // Find the item
            int i = gl2.FindName("blue");
            if (i < 0)
            {
                logger.Error(CLASS_NAME + ".Tester: FindUnitID(blue) failed, returning false");
                return false;
            }

            // Find the item that isn't there
            int j = gl2.FindName("gold");
            if (j >= 0)
            {
                logger.Warn(CLASS_NAME + ".Tester: FindUnitID(gold) succeeded, returning false");
                return false;
            }

            // Remove the item
            Boolean b = gl2.RemoveAt(i);
            if (!b)
            {
                logger.Error(CLASS_NAME + ".Tester: gl2.RemoveAt(" + i + ") failed, returning false");
                return false;
            }

            gl2.LogitL("  ", CLASS_NAME + ".Tester:5: After remove, gl2:", NLog.LogLevel.Info);

            return true;
        }

        /// <summary>
        /// Compress all ColorItems in the list.
        /// </summary>
        public void Compress()
        {
            foreach (ColorItem r in this.mTheList)
            {
                r.Compress();
            }
        }

        /// <summary>
        /// Uncompress all ColorItems in the list
        /// </summary>
        public void Uncompress()
        {
            foreach (ColorItem r in this.mTheList)
            {
                r.Uncompress();
            }
        }

        /// <summary>
        /// GetName returns the color by its name.
        /// </summary>
        /// <param name="aName"></param>
        /// <returns></returns>
        public ColorItem GetName( String aName )
        {
            int max = this.mTheList.Count;
            for ( int i = 0; i < max; i++ )
            {
                ColorItem p = this.mTheList[i];
                if ( p.Name == aName )
                {
                    return p;
                }
            }

            return null;
        }
    }
}
