/*
 * Builds a fixed, in-code list of home page entries and exposes it through a settable property.
 * The constructor creates 19 HomePageColors entries, one for each id from 1 to 19, each with a
 * subject, two hex colours and an icon file name. The entries are not sorted by id, so code that
 * needs id order must sort them itself. The entries have the same type that LanviFen.homePageData
 * deserializes from the server.
 */
using System.Collections.Generic;

namespace LorvoNia.Helpers
{
    public class HomePageItems
    {
        private List<HomePageColors> HomePageList;
        /// <summary>
        /// All the work happens in the constructor, and each new HomePageItems gets its own freshly
        /// built list.
        /// </summary>
        public HomePageItems()
        {
            // The four entries whose myColor is #000000 (ids 12, 11, 13 and 18) are the only ones
            // with ForgroundColor #ffffff, so the two colours of an entry never match.
            HomePageList = new List<HomePageColors>()
            {
                new HomePageColors
                {
                   // Values repeat across entries. For example, ids 11 and 18 share mosque.png,
                   // and ids 10 and 3 share #ffe32f. The subject of id 11 starts with a space, so
                   // text comparisons against it must include that space.
                   id=10,subject="أسواق - خدمات - محلات",ForgroundColor="#000000",myColor="#ffe32f",Iconns="shopping.png"
                },
                 new HomePageColors
                {
                   id=19,subject="أعراس - مناسبات - مؤتمرات",ForgroundColor="#000000",myColor="#fec037",Iconns="wedding.png"
                },
                  new HomePageColors
                {
                   id=9,subject="أطباء-مهن طبية",ForgroundColor="#000000",myColor="#8cba19",Iconns="Doctors.png"
                },
                  new HomePageColors
                {
                   id=12,subject="أماكن أثريه - ترفيهية - دينية",ForgroundColor="#ffffff",myColor="#000000",Iconns="old.png"
                },
                   new HomePageColors
                {
                   id=14,subject="بنوك - صيرفة - مصارف",ForgroundColor="#000000",myColor="#fe7b23",Iconns="banks.png"
                },
                new HomePageColors
                {
                   id=16,subject="تقاطعات - شوارع - محلات",ForgroundColor="#000000",myColor="#d16c34",Iconns="Streets.png"
                },
                 new HomePageColors
                {
                   id=4,subject="جامعات - كليات - معاهد",ForgroundColor="#000000",myColor="#e94345",Iconns="Universities.png"
                },
                 new HomePageColors
                {
                   id=11,subject=" جوامع - حسينيات - مساجد",ForgroundColor="#ffffff",myColor="#000000",Iconns="mosque.png"
                },
                  new HomePageColors
                {
                   id=7,subject="خدمات - كرينات للسيارات",ForgroundColor="#000000",myColor="#3e97cf",Iconns="cranes.png"
                },
                  new HomePageColors
                {
                   id=1,subject="دوائر خدمية - سفارات",ForgroundColor="#000000",myColor="#e63e71",Iconns="Goverment.png"
                },
                   new HomePageColors
                {
                   id=13,subject="دور عبادة - كنائس",ForgroundColor="#ffffff",myColor="#000000",Iconns="churchs.png"
                },
                    new HomePageColors
                {
                   id=17,subject="شركات سياحه - فنادق",ForgroundColor="#000000",myColor="#0094ae",Iconns="TravelAgencies.png"
                },
                 new HomePageColors
                {
                   id=5,subject="صيدليات - مختبرات",ForgroundColor="#000000",myColor="#ab4189",Iconns="Pharmacies.png"
                },
                  new HomePageColors
                {
                   id=18,subject="فواتح - مجالس عزاء",ForgroundColor="#ffffff",myColor="#000000",Iconns="mosque.png"
                },
                  new HomePageColors
                {
                   id=3,subject="كفتريات - مطاعم",ForgroundColor="#000000",myColor="#ffe32f",Iconns="Resturenats.png"
                },
                   new HomePageColors
                {
                   id=6,subject="مدارس - معاهد تقويه",ForgroundColor="#000000",myColor="#3ba6a0",Iconns="schools.png"
                },
                    new HomePageColors
                {
                   id=2,subject="مستشفيات - مستوصفات",ForgroundColor="#000000",myColor="#8cba19",Iconns="Hospitals.png"
                },
                     new HomePageColors
                {
                   id=15,subject="ملابس و ملحقاتها",ForgroundColor="#000000",myColor="#fec037",Iconns="kidsShops.png"
                },
                  new HomePageColors
                {
                   id=8,subject="مراكز تجاريه - مولات - شركات",ForgroundColor="#000000",myColor="#fe7b23",Iconns="malls.png"
                },

            };
        }
        /// <summary>
        /// Returns the list itself, not a copy, so changes a caller makes are seen by every reader
        /// of this instance. The setter replaces the list wholesale and does not reject null.
        /// </summary>
        public List<HomePageColors> HomePageColors
        {
            set { HomePageList = value; }
            get { return HomePageList; }
        }
    }
}
