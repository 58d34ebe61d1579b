/*
 * Indexes file paths by the fixed export folders they pass through, and resolves a short name
 * inside one of those folder groups back to an indexed full path. AddFile keeps each file that
 * contains at least one folder name. For every occurrence it stores the path prefix ending at that
 * folder in the group of that name. GetFullPath joins each stored prefix of the group with the
 * name, tests the result against the kept files, and caches each answer, hit or miss. The static
 * members forward to one shared instance, and Clear empties files, groups and cache together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace PackTool
{
    public class ResourcesGroup
    {
        private HashSet<string> AllFileList = new HashSet<string>();
   
        private List<Group> GroupList = new List<Group>();
        /// <summary>
        /// Cache keyed as "group:name". It holds the found path, or an empty or null value for a
        /// failed lookup, so a missing name is only searched for once.
        /// </summary>
        private Dictionary<string, string> AlreadyFindList = new Dictionary<string, string>();

        private class Group
        {
            public string name;
            public HashSet<string> paths;

            public void AddPath(string p)
            {
                paths.Add(p);
            }
        }
        #region Global

        static private ResourcesGroup instance = new ResourcesGroup();
        /// <summary>
        /// Each name is searched for as "/name/", so it only matches a whole path segment.
        /// </summary>
        static private string[] GroupNames = new string[]
        {  "ResourcesExport", "NGUIResources" ,"MaterialExport" ,"FbxTextures"};
        public HashSet<string>files { get { return AllFileList; } }
        static public HashSet<string> Files
        {
            get {
                return instance.files;
            }
        }

        static public void Clear()
        {
            instance.clear();
        }
        public void clear()
        {
            AllFileList.Clear();
            AlreadyFindList.Clear();
            GroupList.Clear();
        }
        static public void Init()
        {
            instance.init();
        }
        public void init()
        {
            
        }

        static public void AddFile(string file, int start = 0)
        {
            instance.addFile(file, start);
        }
        public void addFile(string file, int start = 0)
        {
            if (file.Length < start)
            {
                return;
            }
            int index = -1;
            int s = 0;
            string token = string.Empty;
            bool isContain = false;
            foreach (var k in GroupNames)
            {
                token = string.Format("/{0}/", k); // 提取 表示
                s = start;
                while ((index = file.IndexOf(token, s)) != -1)
                {
                    // Cuts from start up to the folder name, without its trailing slash. For
                    // "Assets/ResourcesExport/ui/a.png" with start 0, index is 6 and the length is
                    // 6+17-1-0=22, giving "Assets/ResourcesExport". A later occurrence in the same
                    // path adds a longer prefix.
                    string path = file.Substring(start, index + token.Length - 1 - start);  // 完整路径
                    var group = GetGroup(k, true); // group 对象
                    group.AddPath(path);
                    s = index + token.Length;
                    isContain = true;
                }
            }

            if (isContain)
            {
                if (start == 0)
                {
                    AllFileList.Add(file);
                }
                else
                {
                    // Stored without the first start characters, so entries line up with prefixes
                    // cut at the same offset.
                    file = file.Substring(start); // 截取
                    AllFileList.Add(file);
                }
            }
        }

        Group GetGroup(string gn, bool bCreate = false)
        {
            foreach (var value in GroupList)
            {
                if (value.name == gn)
                {
                    return value;
                }
            }
            if (bCreate)
            {
                var group = new Group();
                group.name = gn;
                group.paths = new HashSet<string>();
                GroupList.Add(group);
                return group;
            }
            return null;
        }

        static public string GetFullPath(string gn, string name)
        {
            return instance.getFullPath(gn, name);
        }
        public string getFullPath(string gn, string name)
        
        {

            return GetFullPathImp(gn, name);
        }

        public string GetFullPathImp(string gn, string name)
        {
            //// 从已经找到的路径中查找
            string path = string.Empty;
            if (FindAlreadList(gn, name, out path))
            {
                if (string.IsNullOrEmpty(path))
                {
                    Debuger.LogError("Group:" + gn + " " + name + "not find!");
                }
                return path;
            }
            var group = GetGroup(gn, false);
            if (group == null)
            {
                AddAlreadList(gn, name, null);
                Debuger.LogError("Group:" + gn + " " + name + " not find!");
                return string.Empty;
            }
            foreach (var p in group.paths)
            {
                // With the prefix above and name "ui/a.png", this rebuilds
                // "Assets/ResourcesExport/ui/a.png". The first prefix whose result was kept by
                // addFile wins, and HashSet enumeration order is not defined when several match.
                path = string.Format("{0}/{1}", p, name);   
                if (AllFileList.Contains(path))
                {
                    AddAlreadList(gn, name, path);
                    return path; 
                }
            }
            AddAlreadList(gn, name, string.Empty);
            Debuger.LogError("Group:" + gn + " " + name + "not find!");
            return string.Empty; 
        }

        bool FindAlreadList(string group, string name,out string path)
        {
            string v = string.Format("{0}:{1}", group, name);
            if (AlreadyFindList.TryGetValue(v, out path))
            {
                return true;
            }
            return false;
        }

        void AddAlreadList(string group, string name,string path)
        {
            string v = string.Format("{0}:{1}", group, name);
            // Dictionary.Add throws on a repeated key. This is reached only after FindAlreadList
            // has missed.
            AlreadyFindList.Add(v, path);
        }
        #endregion Global
    }
}
