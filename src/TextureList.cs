using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using NLog;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace MidaRo.QuadaTor
{
	///<summary>Texture list items</summary>
	[Serializable] // for XML serializer
	public class TextureList
		{
		/// <summary>
		/// Filled in at type load with the full type name, and used as the prefix in the file read
		/// and write log messages.
		/// </summary>
		public static string CLASS_NAME = typeof (TextureList).ToString ();
		
		static Logger logger = LogManager.GetCurrentClassLogger ();
		/// <summary>
		/// Holds the items in insertion order. Lookups scan it from the front, so when content
		/// names repeat the first match wins.
		/// </summary>
		List<TextureItem> mTheList;
		public List<TextureItem> TheList
			{
			get {
				return mTheList;
				}
			set {
				mTheList = value;
				}
			}

		///<summary>constructor for TextureList</summary>
		public TextureList ()
			{
			Reset ();
			}

		///<summary>constructor for TextureList</summary>
		public TextureList (TextureList aList)
			{
			// Makes a deep copy: each item is copied through the TextureItem copy constructor, so
			// the two lists share no item objects.
			Set (aList);
			}
		
		public void Reset ()
			{
			mTheList = new List<TextureItem> ();
			}

		public void Set (TextureList from)
			{
			// A fresh list is built rather than cleared, so passing this same list as 'from' still
			// copies its items before the old list is dropped.
			mTheList = new List<TextureItem> ();

			// A null 'from' throws here. ReadFile can pass null when the file is empty, and that
			// exception turns into a false return there.
			for (int ii = 0; ii < from.mTheList.Count; ii++)
				mTheList.Add (new TextureItem (from.mTheList [ii]));
			}

		///<summary>adds a TextureItem to TextureList</summary>
		public void AddItem (TextureItem item)
			{
			mTheList.Add (item);
			}

		///<summary>returns the number of items in TextureList</summary>
		public int GetCount ()
			{
			return mTheList.Count;
			}

		///<summary>returns the TextureItem of list at 'idx'</summary>
		public TextureItem GetItem (int idx)
			{
			// Out of range indexes give null instead of throwing, so callers must check the
			// result.
			if (idx < 0  || idx >= mTheList.Count)
				return null;

			return mTheList [idx];
			}
		
		///<summary>This function removes the item in TextureList at the specified position.</summary>
		public bool RemoveAt (int aIdx)
			{
			if (aIdx < 0  || aIdx >= mTheList.Count)
				return false;
			
			mTheList.RemoveAt (aIdx);
			return true;
			}

		///<summary>This function finds the index of the given contentName item or -1 of not found.</summary>
		public int FindContentName (string aName)
			{
			for (int ii = 0; ii < mTheList.Count; ii++)
				{
				TextureItem item = mTheList [ii];

				// This match is case sensitive, unlike GetTexture2D, which ignores case. For
				// example "Error" and "error" are found here as different names.
				if (item.ContentName == aName)
					return ii;
				}

			return -1;
			}  //  end FindContentName
		
		///<summary>returns a string that contains all the TextureList information</summary>
		public override string ToString ()
			{
			string sbuf = "TextureList item count=" + mTheList.Count() + "\r\n";
			for (int ii = 0; ii < mTheList.Count(); ii++)
				{
				sbuf += "[" + ii + "]:" + mTheList [ii].ToString () + "\r\n";
				}
			sbuf += "End of TextureList";
			return sbuf;
			}

		///<summary>Logs the object state at the specified log level</summary>
		public void Logit (string indent, string hdr, LogLevel lvl)
			{
			// An empty header leaves the header text and its separating space out. A null header
			// is not empty, so it takes the second branch.
			if (hdr == "")
				logger.Log (lvl, indent + "TextureList: item count=" + mTheList.Count() + ":");
			else
				logger.Log (lvl, indent + hdr + " TextureList: item count=" + mTheList.Count() + ":");

			for (int ii = 0; ii < mTheList.Count (); ii++)
				{
				// Indexes are padded to three digits, so 7 logs as "[007]: ". LogitL below does
				// not pad.
				mTheList [ii].Logit (indent + "  ", "[" + ii.ToString ("D3") + "]: ", lvl);
				}

			logger.Log (lvl, indent + "End of TextureList");
			}

		///<summary>Logs the object state at the specified log level</summary>
		public void LogitL (string indent, string hdr, LogLevel lvl)
			{
			if (hdr == "")
				logger.Log (lvl, indent + "TextureList: item count=" + mTheList.Count() + ":");
			else
				logger.Log (lvl, indent + hdr + " TextureList: item count=" + mTheList.Count() + ":");
			
			for (int ii = 0; ii < mTheList.Count (); ii++)
				{
				mTheList [ii].LogitL (indent + "  ", "[" + ii + "]:", lvl);
				}

			logger.Log (lvl, indent + "End of TextureList");
			}

		///<summary>Serializes TextureList object to a string</summary>
		public string ToXML ()
			{
			try
				{
				MemoryStream memoryStream = new MemoryStream ();
				XmlSerializer xs = new XmlSerializer (typeof (TextureList));
				// The writer emits UTF-8 bytes with no byte-order mark into the memory stream. The
				// bytes are decoded back as UTF-8 below so the returned string matches the declared
				// encoding.
				XmlTextWriter xmlTextWriter = new XmlTextWriter (memoryStream, new UTF8Encoding (false));
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlTextWriter.Indentation = 2;
				xs.Serialize (xmlTextWriter, this);
				// The writer is not flushed or closed before the buffer is read. The result
				// depends on the serializer having pushed all output to the stream.
				return UTF8ByteArrayToString (memoryStream.ToArray ());

				} catch (Exception e)
				{
				logger.Info ("TextureList.ToXML: Exception '" + e + "'");
				// Every failure is wrapped in a plain Exception with this fixed message. The real
				// cause is only in InnerException and in the log.
				throw new Exception ("TextureList_ToXML", e);
				}	
			}  //  end ToXML

		///<summary>Converts the byte array to a string</summary>
		private static string UTF8ByteArrayToString (Byte[] characters)
			{
			UTF8Encoding encoding = new UTF8Encoding ();
			string constructedString = encoding.GetString (characters);
			return (constructedString);
			}  // end of UTF8ByteArrayToString
			
		///<summary>deserializes a TextureList object from an xml string to a new instance</summary>
		public TextureList FromXML (string xml)
			{
			TextureList aObject = null;
			// Null or empty input returns null without throwing, so callers must handle a null
			// result.
			if (xml != null && xml.Length > 0)
				{
				try
					{
					XmlSerializer xs = new XmlSerializer (typeof (TextureList));
					StringReader xmlReader = new StringReader (xml);
					XmlReaderSettings settings = new XmlReaderSettings ();
					// DTDs are refused and no resolver is set, so the input cannot pull in
					// external entities or files.
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					aObject = (TextureList)xs.Deserialize (XmlReader.Create (xmlReader, settings));
					// The serializer only restores the public properties. Derived fields must be
					// rebuilt before the object is used.
					aObject.SetDerived ();
					} 
				catch (Exception e)
					{
					logger.Error ("TextureList.FromXML: Got exception '" + e + "'");
					throw new Exception ("TextureList_FromXML", e);
					}
				}
			// This returns a new instance and leaves the current one unchanged. ReadFile copies
			// the result into this list through Set.
			return aObject;
			}  // end FromXML

		///<summary>Write xml file of TextureList to specified name</summary>
		public bool WriteFile (string fileName)
			{
			try
				{
				// This overwrites any existing file. The file is opened only after ToXML has
				// succeeded, so a failed write leaves it as it was, and the method returns false.
				string xml = ToXML ();
				using StreamWriter streamWriter = new StreamWriter (fileName);
				streamWriter.Write (xml);
				streamWriter.Close ();
				} 
			catch (Exception e)
				{
				logger.Error (CLASS_NAME + ".WriteFile: Got exception '" + e + "'");
				return false;
				}
			return true;
			}

		///<summary>Read xml file of TextureList from specified name</summary>
		public bool ReadFile (string fileName)
			{
			try
				{
				StreamReader streamReader = new StreamReader (fileName);
				string xmlIn = streamReader.ReadToEnd ();
				streamReader.Close ();
				// Replaces the current items only after the whole file has been read and parsed. A
				// parse failure leaves the current list unchanged and returns false.
				Set (this.FromXML (xmlIn));
				} 
			catch (Exception e)
				{
				logger.Error (CLASS_NAME + ".ReadFile: Got exception '" + e + "'");
				return false;
				}
			return true;
			}

		///<summary>Sets derived fields of any constituent objects
		///  Serialization does not keep these derived objects in lock step with source objects.</summary>
		public void SetDerived ()
			{
			// Passes null to every item, so each item rebuilds its derived fields without a shared
			// source object.
			foreach (TextureItem item in mTheList)
				item.SetDerived (null);
			}  // end SetDerived

		///<summary>This function returns the first item that has the passed in content name or null, if not found.</summary>
		public TextureItem GetContentName (string aName)
			{
			for (int ii = 0; ii < mTheList.Count; ii++)
				{
				TextureItem item = mTheList [ii];

				if (item.ContentName == aName)
					return item;
				}

			return null;
			}  //  end GetContentName

		///<summary>Returns the texture associated with the content name
		///  returns the error content associated texture if the content name is not found</summary>
		public Texture2D GetTexture2D (string aName)
			{
			// Null or empty names give null without trying the error fallback.
			if (aName == null  || aName.Length < 1)
				{
				return null;
				}

			for (int ii = 0; ii < mTheList.Count; ii++)
				{
				TextureItem ti = mTheList [ii];

				// The comparison ignores case, so "Hero" finds an item named "hero".
				if (String.Compare (ti.ContentName, aName, true) == 0)
					return ti.TextureValue;
				}

			// The fallback name is looked up with the case-sensitive search, so only an item named
			// exactly "error" serves as the default picture.
			TextureItem defaultTextureItem = this.GetContentName ("error");
			if (defaultTextureItem != null)
				{
				logger.Warn (CLASS_NAME + ".GetTexture2D: Can't find ContentName '" + aName + "', returning error picture");
				return defaultTextureItem.TextureValue;
				}

			logger.Error (CLASS_NAME + ".GetTexture2D: Can't find ContentName '" + aName + "' or error pic, returning null");
			return null;
			}  // end GetTexture2D

		///<summary>Returns the  default.</summary>
		public TextureItem GetDefault ()
			{
			if (GetCount () < 1)
				return null;

			for (int ii = 0; ii < GetCount (); ii++)
				{
				TextureItem item = mTheList [ii];

				// Skips items whose texture has not been loaded. The result is null when the list
				// is empty or no item has a texture.
				if (item.TextureValue != null)
					return item;
				}
			return null;
			}  // end GetDefault

		///<summary>sort in ascending order of content name</summary>
		public void SortAscend ()
			{
			mTheList.Sort (CompareSortAscend);
			}  //  end SortAscend

		///<summary>Sort function </summary>
		private static int CompareSortAscend (TextureItem x, TextureItem y)
			{
			// Throws if any ContentName is null. Items with equal names keep no guaranteed order,
			// because List.Sort is not stable.
			return x.ContentName.CompareTo (y.ContentName);
			}  // end CompareSortAscend
		}  // end TextureList

	//  ****************************************************************************************************
	///<summary>Result codes, log depths and database defaults shared by the library.</summary>
	[Serializable] //  For serializer
	public class IdLibrary
		{
		public static string CLASS_NAME = typeof (IdLibrary).ToString ();
		
		static Logger logger = LogManager.GetCurrentClassLogger ();

		///<summary>result codes possible for database operations</summary>
		public enum TriResult
			{
			SUCCESS = 0,
			NOTFOUND = 1,
			FAIL = 2
			}

		///<summary>log detail levels</summary>
		public enum LogDocDepth
			{
			MAX = 0,      // everything known
			FULL = 1,
			MODERATE =  2, // might be lacking some detail at the edges
			MINIMUM = 3  // enough so that the user gets a flavor
			} 

		///<summary>Default property setting for the name of the database to utilize</summary>
		public const string DEFT_DBNAME = "OfficeDemo";

		///<summary>Default property setting for the default database user id</summary>
		public const string DEFT_USERID = "OfficeDemoUser";

		///<summary>Default database user password</summary>
		public const string DEFT_USERPASSWORD = "<db-password>";

		///<summary>Tell is the result is other than success. Just makes the code smaller in the calling program.</summary>
		public static bool AnyIdError (TriResult aResult)
			{
			// NOTFOUND counts as an error here, the same as FAIL.
			if (aResult != TriResult.SUCCESS)
				return true;
			return false;
			}  // end of AnyIdError

		///<summary>Answers whether the logger emits output at the specified level
		/// Careful - this would not reflect if configuration changes after the original is established.</summary>
		public static bool WithinLoggerLevel (Logger aLogger, LogLevel aLevel)
			{
			if (aLevel == LogLevel.Trace && aLogger.IsTraceEnabled)
				return true;

			if (aLevel == LogLevel.Debug && aLogger.IsDebugEnabled)
				return true;

			if (aLevel == LogLevel.Info && aLogger.IsInfoEnabled)
				return true;

			if (aLevel == LogLevel.Warn && aLogger.IsWarnEnabled)
				return true;

			if (aLevel == LogLevel.Error && aLogger.IsErrorEnabled)
				return true;

			if (aLevel == LogLevel.Fatal && aLogger.IsFatalEnabled)
				return true;

			return false;
			}  // end WithinLoggerLevel

		///<summary>StringBuilder's default encoding is utf16.  This makes it utf8.</summary>
		public class Utf8StringWriter : StringWriter
			{
			// Need to utilize UTF-8 Encoding in the XML export rather than the less
			// beneficial UTF-16 that StringBuilder performs by simply deriving a class
			// to override the default encoding with our own.

			public override System.Text.Encoding Encoding
				{
				// Only the Encoding property changes. An XmlSerializer writing through this writer
				// then declares utf-8 in the XML header instead of utf-16.
				get { return System.Text.Encoding.UTF8; }
				}
			}  //  end of Utf8StringWriter
		}  // End of IdLibrary class

	//  ****************************************************************************************************
	///<summary>General use functions with global context.</summary>
	///<remarks>General use class for functions that need global context but are independent of any currently defined class.</remarks>
	public static class Globals
		{
		/// <summary>
		/// Create list of strings, adding the begining argument.  The remaining o parameter values are optional.  Compiler is used for optional processing.
		/// Items ate added in same order specified.  All args after the a1 may be omitted or set to null.
		/// </summary>
		/// <param name="a1">Required starting value for list.</param>
		/// <param name="a2">First optional item, after a1, added to list</param>
		/// <param name="a3">Second optional item, after a2, added to list</param>
		/// <param name="a4">Third optional item, after a3, added to list</param>
		/// <param name="a5">Fourth optional item, after a4, added to list</param>
		/// <param name="a6">Fifth optional item, after a5, added to list</param>
		/// <param name="a7">Sixth optional item, after a6, added to list</param>
		/// <param name="a8">Seventh optional item, after a7, added to list</param>
		/// <param name="a9">Eighth optional item, after a8, added to list</param>
		/// <param name="a10">Ninth optional item, after a9, added to list</param>
		/// <param name="a11">Tenth optional item, after a10, added to list</param>
		/// <param name="a12">Eleventh optional item, after a11, added to list</param>
		/// <param name="a13">Twelfth optional item, after a12, added to list</param>
		/// <param name="a14">Thirteenth optional item, after a13, added to list</param>
		/// <param name="a15">Fourteenth optional item, after a14, added to list</param>
		/// <returns>New list with added string values.</returns>
		public static List<String> CreateStringList 
				(string a1,   // Required
				 string a2 = null,  // Optional
				 string a3 = null,  //  etc.
				 string a4 = null, 
				 string a5 = null, 
				 string a6 = null, 
				 string a7 = null, 
				 string a8 = null,
				 string a9 = null,
				 string a10 = null,
				 string a11 = null,
				 string a12 = null, 
				 string a13 = null, 
				 string a14 = null, 
				 string a15 = null)
				{
				List<String> aList = new List<String>();

				// Add beginning value to new list
				aList.Add (a1);

				// Null optional arguments are dropped, not kept as gaps. For example ("a", null,
				// "c") gives ["a", "c"]. a1 is always added, even when it is null.
				if (a2 != null)
					aList.Add (a2);

				if (a3 != null)
					aList.Add (a3);

				if (a4 != null)
					aList.Add (a4);

				if (a5 != null)
					aList.Add (a5);

				if (a6 != null)
					aList.Add (a6);

				if (a7 != null)
					aList.Add (a7);

				if (a8 != null)
					aList.Add (a8);

				if (a9 != null)
					aList.Add (a9);

				if (a10 != null)
					aList.Add (a10);

				if (a11 != null)
					aList.Add (a11);

				if (a12 != null)
					aList.Add (a12);

				if (a13 != null)
					aList.Add (a13);

				if (a14 != null)
					aList.Add (a14);

				if (a15 != null)
					aList.Add (a15);

				return aList;
				}  // End of CreateStringList

		/// <summary>From the color part of the content name</summary>
		public static Microsoft.Xna.Framework.Color StringToColor(String aValue)
		{
			// Matching is exact and case sensitive. Any unknown name, and also "Red", falls
			// through to Black. A null value also gives Black.
			switch(aValue)
			{
				case "tan":
				case "wheat":
					return Microsoft.Xna.Framework.Color.Wheat;
				case "red":
					return Microsoft.Xna.Framework.Color.Red;
				case "blue":
					return Microsoft.Xna.Framework.Color.DodgerBlue;
				case "green":
					return Microsoft.Xna.Framework.Color.Green;
				case "white":
					return Microsoft.Xna.Framework.Color.White;
				case "gray":
					return Microsoft.Xna.Framework.Color.Gray;
				case "dkgray":
					return Microsoft.Xna.Framework.Color.DarkGray;
				case "yellow":
					return Microsoft.Xna.Framework.Color.Yellow;
				case "olive":
					return Microsoft.Xna.Framework.Color.Olive;
				case "olivedrab":
					return Microsoft.Xna.Framework.Color.OliveDrab;
				case "orange":
					return Microsoft.Xna.Framework.Color.Orange;
				case "yellowgreen":
					return Microsoft.Xna.Framework.Color.YellowGreen;
				case "violet":
					return Microsoft.Xna.Framework.Color.Violet;
				default:
					return Microsoft.Xna.Framework.Color.Black;
			}
		}  //  end StringToColor
		
		///<summary>Compute the square distance between to grid cells.</summary>
		public static int SquareDistance (int aFRow, int aFCol, int aTRow, int aTCol)
			{
			// rows apart, cols apart
			int rowCount = Math.Abs (aFRow - aTRow);
			int colCount = Math.Abs (aFCol - aTCol);

			// use the higher of the two
			int sqDist;
			// This is the Chebyshev distance, so diagonal steps count as 1. For example (0,0) to
			// (3,5) gives 5.
			if (rowCount > colCount)
				sqDist = rowCount;
			else
				sqDist = colCount;

			return sqDist;
			}  // end SquareDistance

		///<summary>Compute the actual distance between to 2 dimensional points.</summary>
		public static double Distance2D (double x1, double y1, double x2, double y2)
			{
			double Distance = 0.0;		// variable to be returned to calling program

			// get difference of X values, square it
			double DiffXsq = Math.Pow ((x2 - x1), 2.0);

			// compute y axis diff  and square it
			double DiffYsq = Math.Pow ((y2 - y1), 2.0);

			// sum the two parts
			double DistSumSq = DiffXsq + DiffYsq;

			// take the square root of the total
			Distance = Math.Sqrt (DistSumSq);
			return Distance;
			}  // end Distance2D

		///<summary>Determine if the keyboard key is a letter A-Z or a digit 0-9 and give its character in 'aChar'.
		///Letters come out upper case when a shift key is down, otherwise lower case.
		///Returns false with a blank character for any other key. Assumes a US style keyboard.</summary>
		public static bool IsPrintableChar (Microsoft.Xna.Framework.Input.KeyboardState aKeyboardStateCurrent
								, Microsoft.Xna.Framework.Input.Keys  aKey
								, out char aChar)
			{
			char outChar;

			// check if A-Z
			const int ascii_A = (int)'A';
			const int ascii_Z = (int)'Z';

			// Keys A to Z share their numeric values with the upper case ASCII codes, so the key
			// value itself is the character code.
			if ((int)aKey >= ascii_A && (int)aKey <= ascii_Z)
				{
				// keys A-Z have the values of the upper case chars
				byte ascii = (byte)aKey;

				// next determine if should be upper or lower case
				if (aKeyboardStateCurrent.IsKeyDown (Microsoft.Xna.Framework.Input.Keys.LeftShift) || aKeyboardStateCurrent.IsKeyDown (Microsoft.Xna.Framework.Input.Keys.RightShift))
					{
					// key is in A-Z, and shift is down, so char is upper case already
					outChar = ByteConvert.ByteToChar (ascii);
					}
				else
					{
					// key is A-Z, add 32 to convert to lower case
					outChar = ByteConvert.ByteToChar ((byte)(ascii + 32));
					}

				aChar = outChar;
				return true;
				}  // End if key between A-Z

			// check for 0-9
			const int ascii_0 = (int)'0';
			const int ascii_9 = (int)'9';
			// Only the top row digit keys match this range. The number pad keys use other values
			// and fall through to false.
			if ((int)aKey >= ascii_0 && (int)aKey <= ascii_9)
				{
				// keys 0-9 are same as chars
				byte ascii = (byte)aKey;
				aChar = ByteConvert.ByteToChar (ascii);
				return true;
				}

			// Not something we can translate
			aChar = ' ';
			return false;
			}  // end IsPrintableChar
		}  // End of Globals class
	}  // End of namespace MidaRo.QuadaTor
