/*
 * Gathers helpers for tooling: material copying, shader lookup, recursive folder copy and delete,
 * number parsing, size formatting, URL list joining and stream copying. It also stores object
 * references as instance IDs and matches them back later. TimeCheckEx sums timings per label on
 * top of a TimeCheck object. The ID helpers are a pair. SaveInstanceID turns a name-to-object map
 * into an ID-to-name map and empties the first. Recover looks those IDs up among loaded objects
 * and refills it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using System.Linq;

namespace PackTool
{
    class TimeCheckEx
    {
        TimeCheck check;
        Dictionary<string, float> checkDict = new Dictionary<string, float>();

        public void Reset()
        {
            if (check != null)
            {
                check.begin();
            }
            else
            {
                check = new TimeCheck(true);
            }
        }
        /// <summary>
        /// Adds the check's delayMS to the running total for key, with a new key starting at 0.
        /// Before the first Reset the check is null and 0 is added. Afterwards Reset calls begin on
        /// the check or creates it.
        /// </summary>
        public void Add(string key)
        {
            float val;
            checkDict.TryGetValue(key, out val);
            val += check != null ? check.delayMS : 0;
            checkDict[key] = val;
            Reset();
        }
        public void Log()
        {
            string str = string.Empty;
            float total = 0;
            foreach (var p in checkDict)
            {
                str += string.Format("{0}耗时:{1} \n", p.Key, p.Value);
                total += p.Value;
            }
            str += string.Format("总耗时:{0}", total);
            Debug.LogError(str);
        }
        public void Clear()
        {
            Reset();
            checkDict.Clear();
        }
    }
    public class Util
    {
        //桌面程序后缀
        public const string programsuffix = ".apk";
        #region 材质拷贝
        public static bool isCopyMaterial(Material mat)
        {
            string name = mat.name;
            // Unity names an instantiated copy with a "(Clone)" suffix, which this
            // case-insensitive match catches, so a material that went through CopyMaterial counts
            // as a copy.
            if (name.EndsWith("(Instances)", StringComparison.CurrentCultureIgnoreCase)
                || name.EndsWith("(clone)", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }
        public static bool CopyMaterial(ref Material mat)
        {
            if (mat == null)
                return false;
            if (isCopyMaterial(mat))
                return false;
            // The ref argument is replaced with the copy. It returns false and leaves the argument
            // as it was when it is null or already a copy, so calling twice copies once.
            mat = UnityEngine.Object.Instantiate(mat) as Material;
            return true;
        }
        public static Material[] GetCopyMaterial(Material[] mats)
        {
            // Builds a new array, so the caller's array keeps the originals. Null entries stay
            // null.
            Material[] tmp = new Material[mats.Length];
            for (int i = 0; i < mats.Length; i++)
            {
                tmp[i] = mats[i];
                CopyMaterial(ref tmp[i]);
            }
            return tmp;
        }
        #endregion
        /// <summary>
        /// 查找shader，如果查找不到则调用BuiltinResource.shaders查找
        /// </summary>
        public static Shader FindShader(string name)
        {
            Shader s = Shader.Find(name);
            if (s == null)
            {
                s = BuiltinResource.Instance.GetShader(name);
            }
            return s;
        }


        /// <summary>
        /// 获取图集动态加载参数
        /// </summary>
        public static Vector4 GetlightmapTilingOffset(Renderer renderer)
        {
            return renderer.lightmapTilingOffset;
        }
        /// <summary>
        /// 设置应用一个偏移值到图集动态加载参数
        /// </summary>
        public static void SetlightmapTilingOffset(Renderer renderer,Vector4 v)
        {
            renderer.lightmapTilingOffset = v;
        }
        /// <summary>
        /// 更新临时目录
        /// </summary>
        /// <returns></returns>
        public static string GetUpdateTempPath(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                // For "a.zip" this gives LocalTempPath + "UpdateTemp/a.zip". Null or empty gives
                // the folder itself, without a trailing slash.
                return ResourcesPath.LocalTempPath + "UpdateTemp";
            }
            return ResourcesPath.LocalTempPath + "UpdateTemp/" + filename;
        }
        //结尾带/
        public static void DeleteFolder(string dir)
        {
            // dir must be non-empty. One trailing slash is dropped so the ".meta" name below is
            // built beside the folder, not inside it.
            if (dir[dir.Length - 1] == '/')
            {
                dir = dir.Substring(0, dir.Length - 1);
            }
            if (Directory.Exists(dir)) //如果存在这个文件夹删除之 
            {
                foreach (string d in Directory.GetFiles(dir))
                {
                    File.Delete(d);
                }
                foreach (string d in Directory.GetDirectories(dir + "/"))
                {
                    DeleteFolder(d); //递归删除子文件夹
                }
                // Files and subfolders go first because Directory.Delete without the recursive
                // flag needs an empty folder. A failure here is ignored and the method carries on.
                try
                {
                    Directory.Delete(dir + "/"); //删除已空文件夹
                }
                catch (Exception)
                {
                }
                // Unity keeps a .meta file beside each asset folder; it is removed here too.
                if (File.Exists(dir + ".meta"))
                {
                    File.Delete(dir + ".meta");
                }
            }
        }
        public static void DeleteEmptyFolder(string direcSource)
        {
            if (!Directory.Exists(direcSource))
            {
                UnityEngine.Debug.Log(string.Format("!Directory.Exists({0})", direcSource));
                return;
            }
            // All nested folders are listed before any deletion. A folder already removed along
            // with an empty ancestor is then skipped by the Exists check.
            var subDirecs = Directory.GetDirectories(direcSource, "*", SearchOption.AllDirectories);
            for (int i = 0; i < subDirecs.Length; i++)
            {
                if (Directory.Exists(subDirecs[i]))
                {
                    // A folder counts as empty only when no file exists anywhere beneath it, so a
                    // chain of folders holding only folders is removed whole.
                    string[] filesAry = Directory.GetFiles(subDirecs[i], "*", SearchOption.AllDirectories);
                    if (filesAry.Length == 0)
                    {
                        DeleteFolder(subDirecs[i]);
                    }
                }
            }
            if (Directory.GetFiles(direcSource, "*", SearchOption.AllDirectories).Length == 0)
            {
                UnityEngine.Debug.Log(string.Format("Directory.Delete({0})", direcSource));
            }
        }
        public static void CopyFolder(string direcSource, string direcTarget,Func<string,bool> fun = null)
        {
            if (!Directory.Exists(direcSource))
            {
                return;
            }
            if (!Directory.Exists(direcTarget))
            {
                Directory.CreateDirectory(direcTarget);
            }
            DirectoryInfo di = new DirectoryInfo(direcSource);
            FileInfo[] files = di.GetFiles();
            foreach (FileInfo file in files)
            {
                // The filter sees only the file name. A false result skips that file, but
                // subfolders are still walked and created in the target even if all their files
                // are skipped.
                if (fun != null)
                {
                    if (!fun(file.Name))
                        continue;
                }
                file.CopyTo(Path.Combine(direcTarget, file.Name), true);
            }
            DirectoryInfo[] subDirSourceAry = di.GetDirectories();
            foreach (DirectoryInfo subDirSource in subDirSourceAry)
            {
                CopyFolder(Path.Combine(direcSource, subDirSource.Name), Path.Combine(direcTarget, subDirSource.Name), fun);
            }
        }
        public static void RemoveFile(string direcSource, string direcTarget, Func<string, bool> fun=null)
        {
            if (!Directory.Exists(direcSource))
            {
                return;
            }
            if (!Directory.Exists(direcTarget))
            {
                return;
            }
            DirectoryInfo di = new DirectoryInfo(direcSource);
            FileInfo[] files = di.GetFiles();
            string targetFile;
            foreach (FileInfo file in files)
            {
                if (fun != null)
                {
                    if (!fun(file.Name))
                        continue;
                }
                // For every source file that passes the filter, the file at the same relative path
                // in the target is deleted. Folders are left in place. A target subfolder that
                // does not exist ends that branch at the existence check above.
                targetFile = Path.Combine(direcTarget, file.Name);
                if (File.Exists(targetFile))
                {
                    File.Delete(targetFile);
                }
            }
            DirectoryInfo[] subDirSourceAry = di.GetDirectories();
            foreach (DirectoryInfo subDirSource in subDirSourceAry)
            {
                RemoveFile(Path.Combine(direcSource, subDirSource.Name), Path.Combine(direcTarget, subDirSource.Name),fun);
            }
        }
        public static int ToInt(string v, int def)
        {
            int value;
            // Returns def for null, empty, non-numeric or out-of-range text.
            if (int.TryParse(v, out value))
                return value;
            return def;
        }
        public static string ExceptionError(Exception exp)
        {
            return string.Format("Message:{0} StackTrace:{1} Source:{2}",
                exp.Message,
                exp.StackTrace,
                exp.Source);
        }
        public static float ToFloat(string v, float def)
        {
            float value;
            // float.TryParse without a culture uses the current culture. Where the decimal
            // separator is a comma, "1.5" fails to parse and def is returned.
            if (float.TryParse(v, out value))
                return value;
            return def;
        }

        public static string ToMb(long bytes)
        {
            return ToMb((ulong)bytes);
        }
        public static string ToMb(ulong bytes)
        {
            // Exactly 1024 still prints as bytes. For 1536, kb is 1.5, giving "1.5k". From 1048576
            // on the value is shown in megabytes, so 2097152 gives "2.00m".
            if (bytes <= 1024)
            {
                return bytes + " byte";
            }
            var kb = (float)bytes / 1024;
            if (kb < 1024)
            {
                return kb.ToString("F1") + "k";
            }
			return (((float)bytes  / 1048576) ).ToString("0.00") + "m";
        }

        public static void SaveInstanceID(Dictionary<int, string> instances, Dictionary<string, UnityEngine.Object> objList)
        {
            foreach (var value in objList)
            {
                if (value.Value != null)
                {
                    // Dictionary.Add throws if one object is listed under two keys or if instances
                    // already holds its ID. objList is emptied afterwards, so only the IDs keep
                    // the link.
                    instances.Add(value.Value.GetInstanceID(), value.Key);
                }
            }

            objList.Clear();
        }

        public static Dictionary<int, UnityEngine.Object> FindAll<T>() where T : UnityEngine.Object
        {
            var list = new Dictionary<int, UnityEngine.Object>();
            var tmps = Resources.FindObjectsOfTypeAll<T>();
            foreach (var value in tmps)
            {
                list.Add(value.GetInstanceID(), value);
            }
            return list;
        }

        public static List<string> Recover(Dictionary<int, string> instances, Dictionary<string, UnityEngine.Object> objList, Type type)
        {

            var tmps = Resources.FindObjectsOfTypeAll(type);
            Dictionary<int, UnityEngine.Object> actives = new Dictionary<int, UnityEngine.Object>();
            foreach (var value in tmps)
            {
                actives.Add(value.GetInstanceID(), value);
            }
            List<string> missList = new List<string>();
            UnityEngine.Object activeObj;
            UnityEngine.Object listedObj;
            foreach (var line in instances)
            {
                // Each saved ID is looked up among all loaded objects of the given type. IDs with
                // no live object are returned by their key name.
                if (actives.TryGetValue(line.Key, out activeObj))
                {

                    if (objList.TryGetValue(line.Value, out listedObj))
                    {
                        // A key already holding a different object is only logged and left alone.
                        // An equal one is written back unchanged.
                        if (listedObj != activeObj)
                        {
                            Debuger.LogError("key:" + line.Value);
                            Debuger.LogError("tmp:" + listedObj.name);
                            Debuger.LogError("v:" + activeObj.name);
                        }
                        else
                        {
                            objList[line.Value] = activeObj;
                        }
                    }
                    else
                    {
                        objList.Add(line.Value, activeObj);
                    }
                }
                else
                {
                    missList.Add(line.Value);
                }
            }
            instances.Clear();
            return missList;
        }

        public static List<string> SplitURL(string text)
        {
            List<string> list = new List<string>();
            // Empty pieces are dropped: "a,,b," gives ["a","b"], which UnionURL joins back as
            // "a,b".
            string[] arys = text.Split(new char[] { ',' });
            foreach (var ary in arys)
            {
                if (!string.IsNullOrEmpty(ary))
                {
                    list.Add(ary);
                }
            }
            return list;
        }
        public static string UnionURL(List<string> urls)
        {
            if (urls.Count == 0)
            {
                return string.Empty;
            }
            if (urls.Count == 1)
            {
                return urls[0];
            }
            var sb = new System.Text.StringBuilder();
            sb.Append(urls[0]);
            for (int i = 1; i < urls.Count; i++)
            {
                sb.Append(",");
                sb.Append(urls[i]);
            }
            return sb.ToString();
        }
        public static bool CopyStream(Stream input, Stream output, byte[] bytes)
        {
            try
            {
                int i;
                // The caller's buffer sets the chunk size, and the loop ends when Read returns 0.
                // Neither stream is flushed or closed here. An exception is logged and returned as
                // false, possibly after some data was written.
                while ((i = input.Read(bytes, 0, bytes.Length)) > 0)
                    output.Write(bytes, 0, i);
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return false;
            }
        }
    }
}
