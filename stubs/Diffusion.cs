// Stand-in of the share plug-in (the native share sheet): it prints what it was handed.
using System;
using UnityEngine;

public class Diffusion : MonoBehaviour {
	public void Share(string message, string url) {
		Console.WriteLine("share " + message + " " + url);
	}
}
