// Stands in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): no Android device is there, so calls answer default values; android.os.StatFs answers from this machine's disk.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly System.IO.DriveInfo _drive;
        public AndroidJavaObject(string className, params object[] args)
        {
            if (className == "android.os.StatFs" && args.Length == 1) _drive = new System.IO.DriveInfo(System.IO.Path.GetFullPath(args[0] as string ?? "."));
        }
        static T Answer<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(null) : default;
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => _drive == null ? Answer<T>() : (T)Convert.ChangeType(StatFs(methodName.Replace("Long", "")), typeof(T));
        /// <summary>
        /// Block size is fixed at 4096, unlike Android's StatFs; counts are this disk's bytes
        /// divided by 4096.
        /// </summary>
        long StatFs(string name) => name == "getBlockSize" ? 4096 : (name == "getAvailableBlocks" ? _drive.AvailableFreeSpace : name == "getFreeBlocks" ? _drive.TotalFreeSpace : name == "getBlockCount" ? _drive.TotalSize : 0) / 4096;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>();
        public T GetStatic<T>(string fieldName) => Answer<T>();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static IntPtr FindClass(string name) => IntPtr.Zero;
        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) => IntPtr.Zero;
        public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID) => 0;
    }
}
