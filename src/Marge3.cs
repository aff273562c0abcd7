/*
 * Loads reference-book details from a tab-separated file in the Data\Ta3refat folder beside the
 * running assembly into a typed data table. The public entry point forwards to the loader, which
 * hands a per-line callback to the shared file reader. Each line becomes one new row appended to
 * the caller's table, and existing rows are kept.
 */
using System;
using System.IO;
using System.Reflection;
using DALFS;
using DataEntityLayer;

namespace BussinessLogicForwardLayer
{
    public static class Marge3
    {
        /// <summary>
        /// Computed once, when the class is first used, from the executing assembly's folder.
        /// </summary>
        private static string _pathTa3refatModule = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Data\Ta3refat";
        
        public static void BLL_Marge3Details(DS_Main.Marage3DetailsDataTable Table)
        {
            bllMarge3Details(Table);
        }


        public static void bllMarge3Details(DS_Main.Marage3DetailsDataTable marage3DetailsTable)
        {
            DelNotifyLine addMarge3Details = delegate(string line)
            {
                // Fields are positional: 0 (ID) and 4 (volume count) are parsed as integers, and
                // the rest stay text. A line with fewer than ten fields throws.
                string[] marge3Fields = line.Split('\t');

                DS_Main.Marage3DetailsRow marage3DetailsRow = marage3DetailsTable.NewMarage3DetailsRow();
                marage3DetailsRow.ID = Int32.Parse(marge3Fields[0]);
                marage3DetailsRow.Marge3Name = marge3Fields[1];
                marage3DetailsRow.Author = marge3Fields[2];
                marage3DetailsRow.DeathYear = marge3Fields[3];
                marage3DetailsRow.VolumeCount = Int32.Parse(marge3Fields[4]);
                marage3DetailsRow.PublishPlace = marge3Fields[5];
                marage3DetailsRow.PublishCity = marge3Fields[6];
                marage3DetailsRow.PublishDate = marge3Fields[7];
                marage3DetailsRow.PrintNo = marge3Fields[8];
                marage3DetailsRow.Inspector = marge3Fields[9];

                marage3DetailsTable.AddMarage3DetailsRow(marage3DetailsRow);
            };

            DataFile.ReadAllTBXRecords(_pathTa3refatModule + @"\Marge3.tbx", null, addMarge3Details);

        }
    }
}
