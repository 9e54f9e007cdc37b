/*
 * Orders DaoHengHeroValue entries for sorting. Both comparers put higher quality first and break
 * ties by ascending hero_id. DaoHengValueComparer first puts entries with the greater is_on ahead.
 * Each class keeps one lazily created Instance and holds no other state, so that one instance can
 * serve any sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class DaoHengComparer : IComparer<DaoHengHeroValue>
{
        private static DaoHengComparer mInstance = null;
        public static DaoHengComparer Instance {
            get {
                if(mInstance == null){
                    mInstance = new DaoHengComparer();
                }
                return mInstance;
            }
        }
        public int Compare (DaoHengHeroValue valueA, DaoHengHeroValue valueB)
        {
                // The arguments are swapped so that quality sorts in descending order: quality 5
                // against 3 gives -1, so A goes first.
                int num = valueB.quality.CompareTo(valueA.quality);
                if (num == 0)
                {
                    num = valueA.hero_id.CompareTo(valueB.hero_id);
                }
                return num;
        }
}


public class DaoHengValueComparer : IComparer<DaoHengHeroValue>
{
        private static DaoHengValueComparer mInstance = null;
        public static DaoHengValueComparer Instance {
            get {
                if(mInstance == null){
                    mInstance = new DaoHengValueComparer();
                }
                return mInstance;
            }
        }
        public int Compare (DaoHengHeroValue valueA, DaoHengHeroValue valueB)
        {
                // Swapped arguments put the greater is_on first; quality and then hero_id decide
                // only when is_on ties.
                int v = valueB.is_on.CompareTo(valueA.is_on);
                if (v == 0)
                {
                    v = valueB.quality.CompareTo(valueA.quality);
                }
                if (v == 0)
                {
                    v = valueA.hero_id.CompareTo(valueB.hero_id);
                }
                return v;
        }
}
