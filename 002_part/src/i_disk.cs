/*
 * Reports Android storage space for a path in whole megabytes by querying android.os.StatFs
 * through Unity's Java bridge. The SDK level is read once and cached in API_VERSION, and it picks
 * between StatFs's int methods and the long ones used from level 18.
 */
using System;
using UnityEngine;

public class i_disk {

    /** 获取android 版本
      * @return
      */
        internal static int SDKLevel()
        {
			// Reads the static int SDK_INT of android.os.Build.VERSION.
			IntPtr clazz = AndroidJNI.FindClass("android/os/Build$VERSION");  
			IntPtr fieldID = AndroidJNI.GetStaticFieldID(clazz, "SDK_INT", "I");  

			int sdk = AndroidJNI.GetStaticIntField(clazz, fieldID); 

			return sdk;
        }
	/// <summary>
	/// Zero means not yet read; info fills it on first call.
	/// </summary>
	public static int API_VERSION = 0;


	/**
	 * 
	 * @param path
	 * @param mode  标识 返回值的 类型 0: 可用MB 1:剩余MB 2 全部MB
	 * @return
	 */
	public static int info(string path, int mode = 0)
	{
		if (API_VERSION == 0)
			API_VERSION = SDKLevel ();
		// Bytes are divided by Kb twice to get MB, truncated: 1000 blocks of 4096 bytes gives
		// 4096000 / 1048576 = 3.
		const long Kb = 1024;
		using (AndroidJavaObject stat = new AndroidJavaObject("android.os.StatFs", path))
		{
			if (mode == 0)
			{
				if (API_VERSION < 18) {
					// Casting to long before multiplying keeps the byte count from overflowing
					// int.
					return (int)(((long)stat.Call<int>("getAvailableBlocks") * stat.Call<int>("getBlockSize")) / Kb / Kb);
				} else { 
					long availableBlocks = stat.Call<long>("getAvailableBlocksLong");            
					long blockSize = stat.Call<long>("getBlockSizeLong");
					return (int)(availableBlocks*blockSize/Kb/Kb);
				}
			}
			else if (mode == 1)
			{
				if (API_VERSION < 18) {
					return (int)(((long)stat.Call<int>("getFreeBlocks") * stat.Call<int>("getBlockSize")) / Kb / Kb);
				} else { 
					long freeBlocks = stat.Call<long>("getFreeBlocksLong");            
					long blockSize = stat.Call<long>("getBlockSizeLong");
					return (int)(freeBlocks*blockSize/Kb/Kb);
				}
			}
			else if (mode == 2)
			{
				if (API_VERSION < 18) {
					return (int)(((long)stat.Call<int>("getBlockCount") * stat.Call<int>("getBlockSize")) / Kb / Kb);
				} else { 
					long blockCount = stat.Call<long>("getBlockCountLong");            
					long blockSize = stat.Call<long>("getBlockSizeLong");
					return (int)(blockCount*blockSize/Kb/Kb);
				}
			}
		}

		// Modes other than 0, 1 or 2 return 0.
		return 0;
	}

}
