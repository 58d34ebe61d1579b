using System.Collections;

// Stand-in for the ShareSDK share service (plain: nothing leaves the machine): the content of one
// share, kept by field name.
namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        private readonly Hashtable content = new Hashtable();

        public void SetText(string text) { content["text"] = text; }
        public void SetImagePath(string imagePath) { content["imagePath"] = imagePath; }
        public void SetTitle(string title) { content["title"] = title; }
        public void SetUrl(string url) { content["url"] = url; }
        public void SetShareType(int shareType) { content["type"] = shareType; }

        public Hashtable GetShareParamsHashtable()
        {
            return content;
        }
    }
}
