/*
 * Bubble sort of dist into ascending order that applies every swap to index as well, so each index
 * stays paired with its distance. Passes repeat until one makes no swap, and equal values are
 * never swapped. index must be at least as long as dist.
 */
using UnityEngine;

public static class Sorter {
	public static void Sort (ref float[] dist, ref int[] index) {
		bool swapped = true;
		while (swapped == true) {
			swapped = false;
			for (int i = 0;i<dist.Length - 1; i++) {
				if (dist[i] > dist[(i+1)]) {
					float temp = dist[i];
					int tempIndex = index[i];
					dist[i] = dist[(i+1)];
					index[i] = index[(i+1)];
					dist[(i+1)] = temp;
					index[(i+1)] = tempIndex;
					
					swapped = true;				
				}
			}
		}
		
	}
}
