/*
 * Two Buddy comparers: total star count high to low, and stage low to high.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace IBuddySort
{
	// 내림차순
	public class Sort_Buddy_Score : IComparer<Buddy> {
		public int Compare (Buddy x, Buddy y) {
	        if (x.total_star_count > y.total_star_count) {
	            return -1;
	        }
			if (x.total_star_count < y.total_star_count) {
	            return 1;
	        }
			return 0;
	    }
	}

	// 올림차순
	public class Sort_Buddy_Stage : IComparer<Buddy> {
		public int Compare (Buddy x, Buddy y) {
	        if (x.stage > y.stage) {
	            return 1;
	        }
			if (x.stage < y.stage) {
	            return -1;
	        }
			return 0;
	    }
	}
}
