/*
 * Loads place objects from a database folder and keeps their names twice. DataItems is the list a
 * view shows and the filter refills. A private full list, in the same order as the objects, maps a
 * chosen name back to its object.
 */
namespace Teldanor.MobileNav
{
    using Android.OS;
    using Teldanor.Mobile;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Places
    {
        public string DbFolder { get; set; }
        DbObjects DbObj;

        public EcdisObjects SelectedObject { get; set; }
        public string SelectedPlace { get; set; }
        public List<string> DataItems = new List<string>();

        private IEnumerable<EcdisObjects> placesList = new List<EcdisObjects>();
        private List<string> placesNameList = new List<string>();

        //Constructor
        public Places(string folder)
        {
            this.DbFolder = folder;
            DataItems.Clear();
            DbObj = new DbObjects(folder);
            placesList = DbObj.GetPlaces();

            foreach (var place in placesList)
            {
                DataItems.Add(place.ObjectName);
                placesNameList.Add(place.ObjectName);
            }
        }


        //Get one place with passed value
        public EcdisObjects GetPlace(String selected)
        {
            // Finds the first object with that name. A name not in the full list gives -1, and
            // ElementAt then throws.
            return placesList.ElementAt(placesNameList.FindIndex(s => s == selected));
        }

        internal void GetFilteredPlaces(string filter)
        {
            // Only objects with Object "TEXTS" and Type 1 match, sorted by name, so even an empty
            // filter can differ from the unfiltered list the constructor filled.
            var filteredList = placesList.Where(s => s.Object == "TEXTS" && s.Type == 1 && s.ObjectName.ToUpper().Contains(filter.ToUpper())).OrderBy(s => s.ObjectName);

            this.DataItems.Clear();

            foreach (var item in filteredList)
            {
                DataItems.Add(item.ObjectName);
            }
        }


    }

}
