/*
 * Turns encoding names and numeric code pages into .NET Encoding objects. A name lookup falls back
 * to UTF-8, while a code page lookup falls back to null. Both methods are static and keep no
 * state. The name table is rebuilt on every call to GetMappedEncoding.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace calsaRa.Model.EncodingFormat
{
    class Encodings
    {
        public static Encoding GetMappedEncoding(string ude_encoding)
        {
            // Dictionary.Add throws on a duplicate key, so every name must appear once. Keys
            // compare case-sensitively, so "big-5" misses where "Big-5" matches.
            Dictionary<String, Encoding> mapping = new Dictionary<String, Encoding>();

            mapping.Add("ASCII", Encoding.ASCII);
            mapping.Add("Big-5", Encoding.GetEncoding(950));
            mapping.Add("EUC-JP", Encoding.GetEncoding(51932));
            mapping.Add("EUC-KR", Encoding.GetEncoding(51949));
            mapping.Add("gb18030", Encoding.GetEncoding(54936));
            mapping.Add("HZ-GB-2312", Encoding.GetEncoding(52936));
            mapping.Add("IBM855", Encoding.GetEncoding(855));
            mapping.Add("IBM866", Encoding.GetEncoding(866));
            mapping.Add("ISO-2022-JP", Encoding.GetEncoding(50222));
            mapping.Add("ISO-2022-KR", Encoding.GetEncoding(50225));
            mapping.Add("ISO-8859-2", Encoding.GetEncoding(28592));
            mapping.Add("ISO-8859-5", Encoding.GetEncoding(28595));
            mapping.Add("ISO-8859-8", Encoding.GetEncoding(28598));
            mapping.Add("ISO-8859-7", Encoding.GetEncoding(28597));
            mapping.Add("KOI8-R", Encoding.GetEncoding(20866));
            mapping.Add("x-mac-cyrillic", Encoding.GetEncoding(10007));
            mapping.Add("Shift-JIS", Encoding.GetEncoding(932));
            mapping.Add("UTF-8", Encoding.UTF8);
            mapping.Add("UTF-16BE", Encoding.GetEncoding(1201));
            mapping.Add("UTF-16LE", Encoding.GetEncoding(1200));
            mapping.Add("UTF-32BE", Encoding.GetEncoding(12001));
            mapping.Add("UTF-32LE", Encoding.GetEncoding(12000));
            mapping.Add("windows-1251", Encoding.GetEncoding(1251));
            mapping.Add("windows-1252", Encoding.GetEncoding(1252));
            mapping.Add("windows-1253", Encoding.GetEncoding(1253));
            mapping.Add("windows-1255", Encoding.GetEncoding(1255));

            Encoding mapped_encoding;
            // The null check is needed because TryGetValue throws on a null key. Null, unknown or
            // differently cased names all return UTF-8.
            if (ude_encoding != null && mapping.TryGetValue(ude_encoding, out mapped_encoding))
            {
                return mapped_encoding;
            }
            return Encoding.UTF8;
        }

        public static Encoding GetEncodingByCodepage(int codepage)
        {
            // Zero and negative numbers return null without a lookup.
            if (codepage <= 0)
            {
                return null;
            }
            try
            {
                return System.Text.Encoding.GetEncoding(codepage);
            }
            catch(System.Exception)
            {
                // Any exception from GetEncoding, such as for an unsupported number, becomes null.
                // For example, 1252 yields windows-1252 and 0 yields null, so callers must check
                // for null.
                return null;
            }
        }
    }
}
