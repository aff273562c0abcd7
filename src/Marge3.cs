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
        /// The folder path is built once from the assembly's own location, so the data files must
        /// sit in Data\Ta3refat beside the installed DLL.
        /// </summary>
        private static string _pathTa3refatModule = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Data\Ta3refat";
        
        public static void BLL_Marge3Details(DS_Main.Marage3DetailsDataTable Table)
        {
            bllMarge3Details(Table);
        }


        public static void bllMarge3Details(DS_Main.Marage3DetailsDataTable marage3DetailsTable)
        {
            DelNotifyLine del1;
            del1 = delegate(string line)
            {
                // Each line must hold at least ten tab-separated fields; fewer throws
                // IndexOutOfRangeException, and a non-numeric ID or volume count throws
                // FormatException.
                string[] Marge3 = line.Split('\t');

                DS_Main.Marage3DetailsRow marage3DetailsRow = marage3DetailsTable.NewMarage3DetailsRow();
                marage3DetailsRow.ID = Int32.Parse(Marge3[0]);
                marage3DetailsRow.Marge3Name = Marge3[1];
                marage3DetailsRow.Author = Marge3[2];
                marage3DetailsRow.DeathYear = Marge3[3];
                marage3DetailsRow.VolumeCount = Int32.Parse(Marge3[4]);
                marage3DetailsRow.PublishPlace = Marge3[5];
                marage3DetailsRow.PublishCity = Marge3[6];
                marage3DetailsRow.PublishDate = Marge3[7];
                marage3DetailsRow.PrintNo = Marge3[8];
                marage3DetailsRow.Inspector = Marge3[9];

                // A repeated ID fails here if the table keys on ID.
                marage3DetailsTable.AddMarage3DetailsRow(marage3DetailsRow);
            };

            // The second argument is null.
            DataFile.ReadAllTBXRecords(_pathTa3refatModule + @"\Marge3.tbx", null, del1);

        }
    }
}
