/*
 * Orders DaoHengFood by ascending quality alone, through a lazily created shared Instance; foods
 * of equal quality compare as 0, so the sorting algorithm decides their relative order.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class DaoHengFoodComparer : IComparer<DaoHengFood>
{
        private static DaoHengFoodComparer mInstance = null;
        public static DaoHengFoodComparer Instance {
            get {
                if(mInstance == null){
                    mInstance = new DaoHengFoodComparer();
                }
                return mInstance;
            }
        }
        public int Compare (DaoHengFood valueA, DaoHengFood valueB)
        {
                int num = valueA.quality.CompareTo(valueB.quality);
                return num;
        }
}
