/*
 * Holds a process-wide cache of InformacjaOStanowisku records, keyed by terminal serial number and
 * shared by all requests. Every read, write and clear locks the list itself, so concurrent
 * requests never interleave on it.
 */
using System;
using System.Collections.Generic;

namespace DrariDex.Controllers
{
    public static class SchowekKontrolerow
    {
        private static SortedList<string, InformacjaOStanowisku> Info = new SortedList<string, InformacjaOStanowisku>();

        public static void Wyczysc()
        {
            lock (Info)
            {
                Info.Clear();
            }
        } 

        public static InformacjaOStanowisku Znajdz(string NumerSeryjnyTerminala)
        {
            InformacjaOStanowisku ret = new InformacjaOStanowisku();
            lock (Info){
                // Returns null, not an empty object, when the serial is not cached.
                if (Info.TryGetValue(NumerSeryjnyTerminala, out ret)) {
                    return ret;
                }
            }
            return null;
        }

        public static void Dopisz(string NumerSeryjny, InformacjaOStanowisku I)
        {
            lock (Info)
            {
                // An existing key is overwritten in place, which avoids the duplicate-key
                // exception that Add would throw.
                if (Info.Keys.Contains(NumerSeryjny))
                {
                    Info[NumerSeryjny] = I;
                    return;
                }
                Info.Add(NumerSeryjny, I);
            }
        }


    }
}
