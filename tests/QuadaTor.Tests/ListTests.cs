/*
 * Tests ColorList and ColorItem, then SpriteSheetList: round trips through a file, an XML string
 * and the copy constructor, lookups by index and by name, removal, stepping of the current index
 * and loading every strip file in a folder. The file tests write into a new folder under the temp
 * path, named with a fresh GUID, so that runs never see each other's files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace MidaRo.QuadaTor.Tests
{
    public class ListTests
    {
        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "quadator-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static ColorList Colors()
        {
            ColorList list = new ColorList();
            list.AddItem(new ColorItem("teal", 0, 128, 128));
            list.AddItem(new ColorItem("red", 255, 0, 0));
            return list;
        }

        [Fact]
        public void ColorListRoundTripsThroughFileAndXml()
        {
            string file = Path.Combine(NewFolder(), "colors.xml");
            Assert.True(Colors().WriteFile(file));
            ColorList read = new ColorList();
            Assert.True(read.ReadFile(file));
            ColorList fromXml = new ColorList().FromXML(Colors().ToXML());

            // The same checks run on the list read from a file, the list parsed from XML and a
            // copy.
            foreach (ColorList list in new[] { read, fromXml, new ColorList(Colors()) })
            {
                Assert.Equal(2, list.GetCount());
                Assert.Equal("teal", list.GetItem(0).Name);
                Assert.Equal(new Color(0, 128, 128), list.GetItem(0).ColorValue);
                Assert.Equal(new Color(255, 0, 0), list.GetName("red").ColorValue);
            }
        }

        [Fact]
        public void ColorListLooksUpAndRemoves()
        {
            ColorList list = Colors();
            Assert.Equal(1, list.FindName("red"));
            // Name lookup is case-sensitive.
            Assert.Equal(-1, list.FindName("Red"));
            Assert.Null(list.GetName("gold"));
            // An index outside the list gives null instead of throwing.
            Assert.Null(list.GetItem(2));
            Assert.Null(list.GetItem(-1));
            Assert.False(list.RemoveAt(2));
            Assert.True(list.RemoveAt(0));
            Assert.Equal("red", list.GetItem(0).Name);
            Assert.Equal(1, list.GetCount());
            // An empty XML string gives null.
            Assert.Null(list.FromXML(""));
            // A failed read returns false and leaves the list's entries in place.
            Assert.False(list.ReadFile(Path.Combine(NewFolder(), "missing.xml")));
            Assert.Equal(1, list.GetCount());
            Assert.True(ColorList.Tester());
        }

        [Fact]
        public void ColorItemUncompressResetsABadStringToBlack()
        {
            ColorItem item = new ColorItem("sky", 1, 2, 3);
            // A field that is not a number makes Uncompress reset both the string and the colour
            // to black.
            item.Compressed = "sky:1:2:x";
            item.Uncompress();
            Assert.Equal("black:0:0:0", item.Compressed);
            Assert.Equal(Color.Black, item.ColorValue);

            // A string with five fields is rejected in the same way.
            item.Compressed = "a:b:1:2:3";
            item.Uncompress();
            Assert.Equal("black", item.Name);

            item.Compressed = "navy:0:0:128";
            item.Uncompress();
            Assert.Equal(new Color(0, 0, 128), item.ColorValue);
        }

        static SpriteSheetList Sheet(string aFileName)
        {
            SpriteSheetList sheet = new SpriteSheetList(aFileName);
            sheet.AddItem(new SpriteSheetItem("a", new Rectangle(0, 0, 30, 20)));
            sheet.AddItem(new SpriteSheetItem("b", new Rectangle(30, 0, 10, 8)));
            sheet.AddItem(new SpriteSheetItem("c", new Rectangle(40, 0, 6, 4)));
            return sheet;
        }

        [Fact]
        public void SpriteSheetListRoundTripsThroughFileAndXml()
        {
            string file = Path.Combine(NewFolder(), "herostrip.xml");
            SpriteSheetList sheet = Sheet("hero.png");
            // The current index is written out and read back along with the items.
            sheet.CurIdx = 2;
            Assert.True(sheet.WriteFile(file));
            SpriteSheetList read = new SpriteSheetList();
            Assert.True(read.ReadFile(file));

            foreach (SpriteSheetList list in new[] { read, new SpriteSheetList().FromXML(sheet.ToXML()) })
            {
                Assert.Equal("hero.png", list.FileName);
                Assert.Equal(2, list.CurIdx);
                Assert.Equal(3, list.GetCount());
                Assert.Equal(new Rectangle(30, 0, 10, 8), list.GetItem(1).Rect);
                Assert.Equal("c", list.GetItem(2).Name);
            }
        }

        [Fact]
        public void SpriteSheetListStepsLooksUpAndRemoves()
        {
            SpriteSheetList sheet = Sheet("s");
            List<int> seen = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                sheet.IncrIdx();
                seen.Add(sheet.CurIdx);
            }
            // With three items the first step lands on 0, and stepping past the last item wraps
            // back to 0.
            Assert.Equal(new[] { 0, 1, 2, 0, 1 }, seen);

            Assert.Equal(1, sheet.FindName("b"));
            Assert.Equal(-1, sheet.FindName("z"));
            Assert.Equal(new Rectangle(40, 0, 6, 4), sheet.GetName("c").Rect);
            Assert.Null(sheet.GetName("z"));
            Assert.Null(sheet.GetItem(3));
            Assert.False(sheet.RemoveAt(3));
            Assert.True(sheet.RemoveAt(0));
            Assert.Equal("b", sheet.GetItem(0).Name);
            // An index past the end steps to 0, not to 6.
            sheet.CurIdx = 5;
            sheet.IncrIdx();
            Assert.Equal(0, sheet.CurIdx);
            Assert.True(SpriteSheetList.Tester());
        }

        [Fact]
        public void LoadFromDirectoryReadsOnlyStripFilesAndSkipsBrokenOnes()
        {
            string dir = NewFolder();
            Sheet("Hero.png").WriteFile(Path.Combine(dir, "herostrip.xml"));
            Sheet("ship.png").WriteFile(Path.Combine(dir, "shipstrip.xml"));
            Sheet("other.png").WriteFile(Path.Combine(dir, "other.xml"));
            // Cut-off XML that cannot be parsed.
            File.WriteAllText(Path.Combine(dir, "brokenstrip.xml"), "<SpriteSheetList><FileName>");
            // This stale entry must be gone afterwards, which shows the load clears the list
            // before filling it.
            List<SpriteSheetList> lists = new List<SpriteSheetList> { new SpriteSheetList("stale") };

            Assert.True(SpriteSheetList.LoadFromDirectory(dir, lists));
            // Only files named with the strip suffix are read and the broken one is skipped, which
            // leaves the hero and ship sheets, and the call still returns true.
            Assert.Equal(2, lists.Count);
            // Matching ignores the folder, the extension and letter case, so "sprites/HERO.xml"
            // finds the sheet whose file name is Hero.png.
            Assert.Equal("Hero.png", SpriteSheetList.GetSslFromFileBaseName(lists, "sprites/HERO.xml").FileName);
            Assert.Equal("ship.png", SpriteSheetList.GetSslFromFileBaseName(lists, "ship").FileName);
            // other.xml was never loaded, so no sheet matches this name.
            Assert.Null(SpriteSheetList.GetSslFromFileBaseName(lists, "other.png"));

            Assert.False(SpriteSheetList.LoadFromDirectory(Path.Combine(dir, "none"), lists));
            // A missing folder returns false and still empties the list.
            Assert.Empty(lists);
        }
    }
}
