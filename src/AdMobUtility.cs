using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// AdMobのテスト端末ID: 端末IDのMD5を大文字の16進数で返す.
/// </summary>
public static class AdMobUtility {

	public static string GetTestDeviceId () {
		byte[] hash = MD5.HashData (Encoding.UTF8.GetBytes (SystemInfo.deviceUniqueIdentifier));
		StringBuilder sb = new StringBuilder ();
		foreach (byte b in hash) {
			sb.Append (b.ToString ("X2"));
		}
		return sb.ToString ();
	}
}
