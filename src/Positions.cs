/*
 * Builds arrays of ground-level points, with y always set to 0, in two ways. GetRandomPosition
 * picks one stored set of ten points from a fixed table, swaps its x and z, scales it by 1.2 and
 * may mirror each axis at random. GetPosition ignores the table and computes eleven points by
 * arithmetic. Each call returns a new array. No shown code writes to the table after it is
 * initialized, so the class keeps no state between calls.
 */
using UnityEngine;

public static class Positions
{
	/// <summary>
	/// Table of 19 sets with 10 points each, indexed as [set, point]. Every stored y is -0.16f, but
	/// GetRandomPosition only reads x and z, so that y never reaches a caller.
	/// </summary>
	private static Vector3[,] positions = new Vector3[19, 10] { {new Vector3(-0.02f,-0.16f,-0.405f), new Vector3(-0.006666667f,-0.16f,0.34f), new Vector3(-0.39f,-0.16f,-0.375f), new Vector3(-0.38f,-0.16f,0.275f), new Vector3(-0.6933333f,-0.16f,-0.33f), new Vector3(-0.72f,-0.16f,0.28f), new Vector3(0.35f,-0.16f,-0.42f), new Vector3(0.35333332f,-0.16f,0.3f), new Vector3(0.72333336f,-0.16f,-0.42f), new Vector3(0.71f,-0.16f,0.275f)}, {new Vector3(-0.01f,-0.16f,-0.525f), new Vector3(-0.39f,-0.16f,-0.265f), new Vector3(-0.36333334f,-0.16f,0.31f), new Vector3(-0.73f,-0.16f,-0.125f), new Vector3(-0.72333336f,-0.16f,0.485f), new Vector3(0.31f,-0.16f,-0.405f), new Vector3(0.31333333f,-0.16f,0.11f), new Vector3(0.66333336f,-0.16f,-0.24f), new Vector3(0.7133333f,-0.16f,0.38f), new Vector3(0.06333333f,-0.16f,0.36f)}, {new Vector3(-0.053333335f,-0.16f,-0.85f), new Vector3(-0.27f,-0.16f,-0.435f), new Vector3(-0.5233333f,-0.16f,0.17f), new Vector3(-0.27666667f,-0.16f,0.61f), new Vector3(0.23333333f,-0.16f,-0.555f), new Vector3(0.45f,-0.16f,-0.215f), new Vector3(0.36333334f,-0.16f,0.285f), new Vector3(0.18333334f,-0.16f,0.65f), new Vector3(-0.27333334f,-0.16f,0.005f), new Vector3(-0.023333333f,-0.16f,0.915f)}, {new Vector3(-0.39f,-0.16f,-0.005f), new Vector3(-0.78333336f,-0.16f,-0.02f), new Vector3(-0.053333335f,-0.16f,-0.89f), new Vector3(-0.026666667f,-0.16f,-0.5f), new Vector3(0.40333334f,-0.16f,-0.035f), new Vector3(0.013333334f,-0.16f,0.445f), new Vector3(0.30666667f,-0.16f,0.88f), new Vector3(0.40666667f,-0.16f,0.365f), new Vector3(-0.57f,-0.16f,-0.4f), new Vector3(-0.3f,-0.16f,-0.665f)}, {new Vector3(-0.39333335f,-0.16f,-0.28f), new Vector3(0.33f,-0.16f,-0.35f), new Vector3(0.02f,-0.16f,0.54f), new Vector3(-0.01f,-0.16f,-0.605f), new Vector3(-0.41f,-0.16f,0.29f), new Vector3(0.32666665f,-0.16f,0.09f), new Vector3(-0.72f,-0.16f,-0.28f), new Vector3(-0.7133333f,-0.16f,0.21f), new Vector3(0.68333334f,-0.16f,-0.375f), new Vector3(0.7f,-0.16f,0.135f)}, {new Vector3(-0.45333335f,-0.16f,0.01f), new Vector3(-0.21f,-0.16f,-0.46f), new Vector3(0.22f,-0.16f,-0.485f), new Vector3(0.50666666f,-0.16f,-0.045f), new Vector3(-0.19f,-0.16f,0.435f), new Vector3(0.26666668f,-0.16f,0.4f), new Vector3(0.7133333f,-0.16f,0.39f), new Vector3(-0.64666665f,-0.16f,-0.445f), new Vector3(0.01f,-0.16f,-0.825f), new Vector3(0.12f,-0.16f,0.84f)}, {new Vector3(-0.68333334f,-0.16f,0.175f), new Vector3(-0.31333333f,-0.16f,-0.045f), new Vector3(0.086666666f,-0.16f,-0.245f), new Vector3(0.5566667f,-0.16f,-0.48f), new Vector3(0.87333333f,-0.16f,0.01f), new Vector3(0.5f,-0.16f,0.465f), new Vector3(-0.62f,-0.16f,-0.75f), new Vector3(-0.71f,-0.16f,-0.275f), new Vector3(-0.30666667f,-0.16f,0.59f), new Vector3(-0.30666667f,-0.16f,-0.675f)}, {new Vector3(-0.5f,-0.16f,-0.71f), new Vector3(-0.48666668f,-0.16f,-0.025f), new Vector3(-0.5233333f,-0.16f,0.75f), new Vector3(0.06f,-0.16f,0.755f), new Vector3(0.59f,-0.16f,0.765f), new Vector3(0.57666665f,-0.16f,-0.035f), new Vector3(0.56333333f,-0.16f,-0.79f), new Vector3(0.033333335f,-0.16f,-0.77f), new Vector3(0.28f,-0.16f,-0.275f), new Vector3(0.33333334f,-0.16f,0.395f)}, {new Vector3(-0.23f,-0.16f,-0.29f), new Vector3(-0.24666667f,-0.16f,0.275f), new Vector3(0.21f,-0.16f,0.28f), new Vector3(0.19666667f,-0.16f,-0.345f), new Vector3(0.62666667f,-0.16f,-0.04f), new Vector3(-0.6933333f,-0.16f,-0.04f), new Vector3(-0.43666667f,-0.16f,-0.715f), new Vector3(0.52f,-0.16f,-0.635f), new Vector3(-0.63666666f,-0.16f,0.335f), new Vector3(0.26333332f,-0.16f,0.8f)}, {new Vector3(-0.41f,-0.16f,-0.535f), new Vector3(-0.57666665f,-0.16f,0.185f), new Vector3(-0.29333332f,-0.16f,-0.175f), new Vector3(0.67333335f,-0.16f,0.085f), new Vector3(0.15333334f,-0.16f,0.625f), new Vector3(0.23666666f,-0.16f,-0.57f), new Vector3(0.42333335f,-0.16f,0.285f), new Vector3(0.75f,-0.16f,-0.495f), new Vector3(-0.83666664f,-0.16f,-0.475f), new Vector3(-0.33f,-0.16f,0.675f)}, {new Vector3(0.20666666f,-0.16f,-0.28f), new Vector3(0.42666668f,-0.16f,-0.555f), new Vector3(0.22f,-0.16f,0.24f), new Vector3(0.46666667f,-0.16f,0.585f), new Vector3(0.06f,-0.16f,0.89f), new Vector3(-0.01f,-0.16f,-0.66f), new Vector3(-0.42666668f,-0.16f,-0.625f), new Vector3(-0.30666667f,-0.16f,0.705f), new Vector3(-0.56f,-0.16f,0.195f), new Vector3(-0.5933333f,-0.16f,-0.27f)}, {new Vector3(-0.36333334f,-0.16f,-0.015f), new Vector3(-0.39333335f,-0.16f,0.43f), new Vector3(-0.016666668f,-0.16f,0.42f), new Vector3(0.39333335f,-0.16f,0.43f), new Vector3(0.4f,-0.16f,0.005f), new Vector3(0.38666666f,-0.16f,-0.48f), new Vector3(0.0033333334f,-0.16f,-0.51f), new Vector3(-0.36333334f,-0.16f,-0.525f), new Vector3(-0.68f,-0.16f,-0.045f), new Vector3(0.82666665f,-0.16f,-0.01f)}, {new Vector3(-0.47333333f,-0.16f,-0.01f), new Vector3(0.5933333f,-0.16f,-0.02f), new Vector3(-0.21666667f,-0.16f,0.605f), new Vector3(0.37333333f,-0.16f,0.57f), new Vector3(-0.30333334f,-0.16f,-0.67f), new Vector3(0.30666667f,-0.16f,-0.685f), new Vector3(-0.013333334f,-0.16f,-0.475f), new Vector3(-0.6933333f,-0.16f,0.585f), new Vector3(0.7366667f,-0.16f,-0.655f), new Vector3(0.086666666f,-0.16f,0.38f)}, {new Vector3(-0.44333333f,-0.16f,0f), new Vector3(0.55f,-0.16f,-0.005f), new Vector3(0.53f,-0.16f,-0.63f), new Vector3(-0.46f,-0.16f,-0.69f), new Vector3(0.023333333f,-0.16f,-0.69f), new Vector3(-0.48666668f,-0.16f,0.68f), new Vector3(-0.016666668f,-0.16f,0.655f), new Vector3(0.53333336f,-0.16f,0.625f), new Vector3(0.29666665f,-0.16f,0.26f), new Vector3(-0.24333334f,-0.16f,-0.405f)}, {new Vector3(-0.8466667f,-0.16f,0.115f), new Vector3(-0.44f,-0.16f,0.01f), new Vector3(0.49f,-0.16f,-0.005f), new Vector3(0.91f,-0.16f,0.045f), new Vector3(-0.27333334f,-0.16f,-0.49f), new Vector3(0.27666667f,-0.16f,-0.535f), new Vector3(-0.34f,-0.16f,0.52f), new Vector3(0.33f,-0.16f,0.45f), new Vector3(0.043333333f,-0.16f,0.83f), new Vector3(-0.0033333334f,-0.16f,-0.905f)}, {new Vector3(-0.73333335f,-0.16f,-0.005f), new Vector3(-0.36666667f,-0.16f,0.02f), new Vector3(0.23f,-0.16f,-0.26f), new Vector3(0.44333333f,-0.16f,-0.595f), new Vector3(-0.20333333f,-0.16f,0.41f), new Vector3(0.33333334f,-0.16f,0.095f), new Vector3(0.7266667f,-0.16f,0.13f), new Vector3(-0.44333333f,-0.16f,0.825f), new Vector3(-0.17666666f,-0.16f,-0.525f), new Vector3(0.21f,-0.16f,0.57f)}, {new Vector3(-0.21333334f,-0.16f,-0.34f), new Vector3(-0.36f,-0.16f,0.095f), new Vector3(-0.13666667f,-0.16f,0.525f), new Vector3(0.29f,-0.16f,0.36f), new Vector3(0.39666668f,-0.16f,-0.135f), new Vector3(0.18333334f,-0.16f,-0.5f), new Vector3(0.18f,-0.16f,0.72f), new Vector3(-0.53f,-0.16f,-0.26f), new Vector3(0.5f,-0.16f,-0.56f), new Vector3(-0.15666667f,-0.16f,-0.82f)}, {new Vector3(-0.5133333f,-0.16f,-0.025f), new Vector3(-0.24f,-0.16f,-0.305f), new Vector3(0.3f,-0.16f,-0.325f), new Vector3(0.58f,-0.16f,0f), new Vector3(-0.23333333f,-0.16f,0.285f), new Vector3(0.38333333f,-0.16f,0.265f), new Vector3(-0.13666667f,-0.16f,0.63f), new Vector3(0.24f,-0.16f,0.58f), new Vector3(-0.13333334f,-0.16f,-0.735f), new Vector3(0.22f,-0.16f,-0.74f)}, {new Vector3(-0.18666667f,-0.16f,-0.51f), new Vector3(-0.40666667f,-0.16f,-0.345f), new Vector3(-0.48666668f,-0.16f,0.38f), new Vector3(-0.07333333f,-0.16f,0.675f), new Vector3(0.47666666f,-0.16f,0.285f), new Vector3(0.48333332f,-0.16f,-0.31f), new Vector3(0.23333333f,-0.16f,-0.75f), new Vector3(-0.30333334f,-0.16f,0.06f), new Vector3(0.21666667f,-0.16f,0.43f), new Vector3(0.21f,-0.16f,-0.39f)} };

	/// <summary>
	/// Returns ten points taken from one table row chosen at random, after the swap, scaling and
	/// mirroring below.
	/// </summary>
	public static Vector3[] GetRandomPosition()
	{
		Vector3[] posArray = new Vector3[10];
		// The integer overload of Random.Range leaves out its upper bound, so pos runs from 1 to
		// 18 and this method never picks row 0 of the table.
		int pos = Random.Range(1, 19);

		// Logs the chosen row so a layout seen in play can be traced back to its row.
		Debug.Log("Using position set " + pos);
		int xSign = 1;
		int zSign = 1;

		// Random.value lies in [0, 1], so each sign flips with probability of about one half.
		if (Random.value <= 0.5f)
		{
			xSign = -1;
		}
		// This draw is independent of the x draw, so one row can come out in four mirrored forms.
		if (Random.value <= 0.5f)
		{
			zSign = -1;
		}
		// Each of the ten points in the row is used once and written to the same index in the
		// result.
		for (int i = 0; i < posArray.Length; i++)
		{
			// The stored z becomes the new x and the stored x becomes the new z, so the layout is
			// turned a quarter turn as well as scaled. For example, row 1's first point (-0.01,
			// -0.16, -0.525) with xSign = -1 and zSign = 1 gives x = -0.525 * 1.2 * -1 = 0.63 and
			// z = -0.01 * 1.2 = -0.012.
			float x = positions[pos, i].z*1.2f * xSign;
			float z = positions[pos, i].x*1.2f * zSign;
			posArray[i] = new Vector3(x, 0, z);
		}
		return posArray;
	}
	/// <summary>
	/// Despite its argument, this method returns the same eleven points on every call. index is
	/// only written to the log.
	/// </summary>
	public static Vector3[] GetPosition(int index)
	{
		// The eleven points form five pairs that share an x value, followed by one last point.
		Vector3[] posArray = new Vector3[11];
		Debug.Log("Setting position set " + index);
		
		for (int i = 0; i < posArray.Length; i++)
		{
			// i / 2 is already integer division, so pair runs from 0 to 5 and the
			// last point (i = 10) has no partner.
			float pair = Mathf.Floor(i / 2);

			// if odd, it's right, else left
			float zPos = (i % 2 != 0) ? 0.34f : -0.34f;
			// Each pair shifts both z values up by 0.33, and the two points in a pair stay 0.68
			// apart. For example, i = 3 gives pair 1 and odd, so z = 0.34 + 0.33 - 0.565 = 0.105,
			// while i = 10 gives pair 5 and even, so z = -0.34 + 1.65 - 0.565 = 0.745.
			zPos += (pair*0.33f)-0.565f;

			// x steps by 0.49 per pair, from -1.336 at pair 0 to 2.45 - 1.336 = 1.114 at pair 5,
			// which holds only the eleventh point.
			float x = (pair * 0.49f) -1.336f;
			
			posArray[i] = new Vector3(x, 0, zPos);
			// Logs every computed point, so each call writes eleven lines to the console in
			// addition to the header line.
			Debug.Log(posArray[i]);
		}
		return posArray;
	}
}
