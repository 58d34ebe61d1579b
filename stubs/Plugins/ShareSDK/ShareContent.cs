using System.Collections;

// Stand-in for the ShareSDK share service (plain: nothing leaves the machine): the content of one
// share, each value kept under the name of the setter that gave it.
namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        readonly Hashtable values = new Hashtable();

        public void SetText(string text) { values["Text"] = text; }
        public void SetImagePath(string imagePath) { values["ImagePath"] = imagePath; }
        public void SetTitle(string title) { values["Title"] = title; }
        public void SetUrl(string url) { values["Url"] = url; }
        public void SetShareType(int shareType) { values["ShareType"] = shareType; }

        public Hashtable GetShareParamsHashtable() { return values; }
    }
}
