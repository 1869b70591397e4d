/// @file ByteConvert.cs
/// @ingroup SockBase
/// @brief Static class for converting between byte array and other representations
using System;
using System.Linq;
using System.Text;
using NLog;

namespace MidaRo.QuadaTor
{
  /// @brief Static class for converting between byte array and other representations
  public static class ByteConvert
  {
    //------------------------------------------------------------------------
    // protected data members
    //------------------------------------------------------------------------
    private static Logger logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Every conversion here shares this encoder; a UTF8Encoding built this way turns invalid byte
    /// sequences into U+FFFD instead of throwing.
    /// </summary>
    private static System.Text.UTF8Encoding encScheme = new System.Text.UTF8Encoding();
    //------------------------------------------------------------------------
    // public methods
    //------------------------------------------------------------------------
    public static String ArrayToString(byte[] buffer)
    {
      if (buffer == null)
      {
        // A null buffer gives the literal text "(null)" rather than an exception, so callers
        // cannot tell it apart from a buffer holding those characters.
        return "(null)";
      }
      return encScheme.GetString(buffer);
    }
    //------------------------------------------------------------------------
    public static char ByteToChar(byte b)
    {
      byte[] barr = new byte[1];
      barr[0] = b;
      String s = encScheme.GetString(barr);
      // Bytes 0 to 127 come back as the same character; a byte from 0x80 up is not a whole UTF-8
      // sequence on its own and decodes to U+FFFD.
      return s[0];
    }
    //------------------------------------------------------------------------
    public static String ArrayToString(byte[] buffer, int aOffset, int aCount)
    {
      if (buffer == null)
      {
        return "(null)";
      }
      byte[] barr = MakeZeroBased(buffer, aOffset, aCount);
      return encScheme.GetString(barr);
    }
    //------------------------------------------------------------------------
    public static byte[] StringToArray(String str)
    {
      return encScheme.GetBytes(str);
    }
    //------------------------------------------------------------------------
    public static byte CharToByte(char aChar)
    {
      String oneChar = aChar.ToString();
      byte[] barr = encScheme.GetBytes(oneChar);
      // Only the first byte of the UTF-8 form is returned: 'A' gives 0x41, but 'é' (U+00E9,
      // encoded C3 A9) gives 0xC3.
      return barr[0];
    }
    //------------------------------------------------------------------------
    public static byte[] MakeZeroBased(byte[] aInput, int aStartIdx, int aLength)
    {
      // A length of zero returns an empty array; aStartIdx plus aLength must not exceed
      // aInput.Length, or the loop throws IndexOutOfRangeException.
      byte[] temp = new byte[aLength];
      int oidx = aStartIdx; // index into aInput
      for (int i = 0; i < aLength; i++)
      {
        temp[i] = aInput[oidx];
        oidx++;
      }
      return temp;
    }
    //------------------------------------------------------------------------
    public static void LogBytes(LogLevel lvl, byte[] buffer, int len)
    {
      LogBytes(lvl, buffer, len, 0);
    }
    //------------------------------------------------------------------------
    public static void LogBytes(LogLevel lvl, byte[] buffer, int len, int indent)
    {
      String ind = "";
      if (indent > 0)
      {
        // indent must not be longer than this literal, or Substring throws
        // ArgumentOutOfRangeException.
        ind = "                                                                                                                                    ".Substring(0, indent);
      }
      // len must also be at most buffer.Length, since buffer[i] is read for every i below len.
      if (buffer == null || len < 0)
      {
        logger.Error(ind + "LogBytes: invalid buffer or len argument");
        return;
      }
      logger.Log(lvl, ind + "LogBytes: buffer length=" + len);
      int i;
      StringBuilder sb = new StringBuilder(48);
      StringBuilder sbc = new StringBuilder(10);
      for (i = 0; i < len; i++)
      {
        // A line is logged before byte i whenever i is a nonzero multiple of 10, so each line
        // holds 10 bytes; len 25 gives two lines here and the last 5 bytes at the leftover check.
        if (((i % 10) == 0) && (i > 0)) // every 10 bytes
        {
          // Each byte adds four characters to sb, so a full line is 40 wide; padding to 48 keeps
          // the character column lined up, even on a short last line.
          logger.Log(lvl, ind + String.Format("    {0,-48}    {1}", sb, sbc));
          sb.Length = 0;
          sbc.Length = 0;
        }
        sb.Append(String.Format("  {0:x2}", buffer[i]));
        // Printable ASCII, 32 to 126, is shown as itself; any other byte is shown as a dot.
        if (buffer[i] >= 32 && buffer[i] < 127)
        {
          sbc.Append((char)buffer[i]);
        }
        else
        {
          sbc.Append(".");
        }
      }
      // With len 0 nothing was appended, so only the length header is logged.
      if (sb.Length > 0) // any leftovers
      {
        logger.Log(lvl, ind + String.Format("    {0,-48}    {1}", sb, sbc));
      }
    }
  } // end of public static class ByteConvert

} // namespace MidaRo.QuadaTor
