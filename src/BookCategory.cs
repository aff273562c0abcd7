/*
 * Builds a lookup from category number to category text by reading each record of the category
 * data file through a line callback that splits it on tabs.
 */
using System;
using System.Collections.Generic;
using DALFS;
using DataEntityLayer;

namespace BussinessLogicForwardLayer
{
    public class BookCategory
    {
        /// <summary>
        /// لیست تمام ردیفهای جدول ردیفهای موضوعی ها
        /// </summary>
        public static Dictionary<int, string> BLL_AllCategories()
        {
            Dictionary<int, string> allCategories = new Dictionary<int, string>();

            DelNotifyLine addCategory = delegate(string line)
            {
                string[] x = line.Split('\t');

                // Add throws on a repeated number, and Int32.Parse throws on a non-numeric first
                // field.
                allCategories.Add(Int32.Parse(x[0]), x[1]);
            };

            DataFile.ReadAllTBXRecords(DataPath.CategoryTBX, null, addCategory);
            return allCategories;
        }

    }
}
