/*
 * Keeps a stored list of naps under the key "history" and, whenever a nap is added, drops every
 * nap that ended more than five days ago. In debug builds, the static constructor wipes the stored
 * list and seeds ten sample naps: a six-hour night sleep and a twenty-minute afternoon nap on each
 * recent day. Every change then prints the list. UpdateLastDuration and RemoveLastNap act on the
 * last element, and the LINQ Last call throws on an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PerpetualEngine.Storage;

namespace Ubersleep.Droid
{
    class History
    {
        static private JsonPersistingList<Nap> naps;

        static History()
        {
            naps = new JsonPersistingList<Nap>("history");

            #region dummy nap data
            if (We.Are.Debug)
            {
                naps.Clear();

                //5 days ago
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(5)).Add(new TimeSpan(23, 5, 0)), TimeSpan.FromHours(6)));
                // The seeding goes through AddNap and so through the age trim. The first sample
                // ends four days ago at 05:05, so it survives the five-day cutoff.
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(4)).Add(new TimeSpan(14, 20, 0)), TimeSpan.FromMinutes(20)));
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(4)).Add(new TimeSpan(23, 0, 0)), TimeSpan.FromHours(6)));
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(3)).Add(new TimeSpan(14, 45, 0)), TimeSpan.FromMinutes(20)));
                // A 24-hour-10-minute offset lands at 00:10 on the following day.
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(3)).Add(new TimeSpan(24, 10, 0)), TimeSpan.FromHours(6)));
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(2)).Add(new TimeSpan(15, 10, 0)), TimeSpan.FromMinutes(20)));
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(2)).Add(new TimeSpan(23, 35, 0)), TimeSpan.FromHours(6)));
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(1)).Add(new TimeSpan(14, 15, 0)), TimeSpan.FromMinutes(20)));
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(1)).Add(new TimeSpan(23, 0, 0)), TimeSpan.FromHours(6)));
                AddNap(new Nap(DateTime.Today.Subtract(TimeSpan.FromDays(0)).Add(new TimeSpan(14, 30, 0)), TimeSpan.FromMinutes(20)));
            }
            #endregion
        }
        static public JsonPersistingList<Nap> Naps
        {
            get { return naps; }
        }
        public static void AddNap(Nap nap)
        {
            naps.Add(nap);
            RemoveOldNaps();
            if (We.Are.Debug)
            {
                PrintNaps();
            }
        }

        public static void UpdateLastDuration(TimeSpan duration)
        {
            naps.Last().Duration = duration;
            // After Duration is changed in place, the change is passed back to the list through
            // Update with the nap's Id.
            naps.Update(naps.Last().Id);
            if (We.Are.Debug)
            {
                PrintNaps();
            }
        }

        public static void RemoveLastNap()
        {
            naps.Remove(naps.Last().Id);
            if (We.Are.Debug)
            {
                PrintNaps();
            }
        }

        public static void PrintNaps()
        {
            foreach (var nap in naps)
            {
                Report.Info(nap.Start.ToString() + ": " + nap.Duration.ToString());
            }
        }

        static void RemoveOldNaps()
        {
            List<Nap> napsToRemove = new List<Nap>(); //prohibiting "collection modified enumeration exception"

            foreach (var nap in naps)
            {
                // The cutoff uses End, not Start. For example, at Friday 12:00 only naps that
                // ended before Sunday 12:00 are removed.
                if (nap.End < DateTime.Now.Subtract(TimeSpan.FromDays(5)))
                {
                    napsToRemove.Add(nap);
                }
            }

            foreach (var nap in napsToRemove)
            {
                naps.Remove(nap.Id);
            }
        }
    }
}
