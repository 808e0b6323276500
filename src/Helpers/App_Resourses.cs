/*
 * Builds one static list of GovListViewClass entries once, when the type is first used, and every
 * caller shares it. The field is readonly but the list is not, so any caller that adds or removes
 * entries changes the list for every later reader.
 */
using System.Collections.Generic;

namespace LorvoNia.Helpers
{
    /// <summary>
    /// The 18 governorates of Iraq, as the governorate picker lists them.
    /// </summary>
    public static class App_Resourses
    {
        /// <summary>
        /// Ids run from 1 to 18 in list order, so each entry's Id is its index plus one. For
        /// example, index 0 holds Id 1.
        /// </summary>
        public static readonly List<GovListViewClass> _IQGov = new List<GovListViewClass>()
        {
            new GovListViewClass { Id = 1, Name = "بغداد" },
            new GovListViewClass { Id = 2, Name = "البصرة" },
            new GovListViewClass { Id = 3, Name = "نينوى" },
            new GovListViewClass { Id = 4, Name = "أربيل" },
            new GovListViewClass { Id = 5, Name = "السليمانية" },
            new GovListViewClass { Id = 6, Name = "دهوك" },
            new GovListViewClass { Id = 7, Name = "كركوك" },
            new GovListViewClass { Id = 8, Name = "الأنبار" },
            new GovListViewClass { Id = 9, Name = "بابل" },
            new GovListViewClass { Id = 10, Name = "كربلاء" },
            new GovListViewClass { Id = 11, Name = "النجف" },
            new GovListViewClass { Id = 12, Name = "واسط" },
            new GovListViewClass { Id = 13, Name = "ديالى" },
            new GovListViewClass { Id = 14, Name = "صلاح الدين" },
            new GovListViewClass { Id = 15, Name = "ذي قار" },
            new GovListViewClass { Id = 16, Name = "ميسان" },
            new GovListViewClass { Id = 17, Name = "المثنى" },
            new GovListViewClass { Id = 18, Name = "القادسية" },
        };
    }
}
