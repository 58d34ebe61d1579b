/*
 * Forwards clicks on link text to whichever callbacks are assigned. The plain callback receives
 * the first element of the clicked array. The other callback receives the link text with its type
 * prefix removed, together with the linkContentType that the prefix names.
 */
using System;
using UnityEngine;

public class UILinkHY : MonoBehaviour
{
    public delegate void OnClickHy(string hy);

    public delegate void ElvasOnClickHy(string by, linkContentType linkType);

    public UILinkHY.OnClickHy callBack;

    public UILinkHY.ElvasOnClickHy elvasCallBack;

    /// <summary>
    /// hy must hold at least two elements, because hy[1] is read even though only hy[0] is passed
    /// on.
    /// </summary>
    private void LinkTextOnClick(string[] hy)
    {
        if (this.callBack != null)
        {
            string text = hy[0];
            string obj = hy[1];
            this.callBack(text);
        }
    }

    private void ElvasLinkTextOnClick(string text)
    {
        if (this.elvasCallBack != null)
        {
            // Text with none of these prefixes raises no callback. Replace removes every
            // occurrence of the prefix, so "uid_uid_7" is passed as "7".
            if (text.StartsWith("normal_"))
            {
                this.elvasCallBack(text.Replace("normal_", string.Empty), linkContentType.Normal);
            }
            else if (text.StartsWith("random_"))
            {
                this.elvasCallBack(text.Replace("random_", string.Empty), linkContentType.Random);
            }
            else if (text.StartsWith("vip_"))
            {
                this.elvasCallBack(text.Replace("vip_", string.Empty), linkContentType.Vip);
            }
            else if (text.StartsWith("level_"))
            {
                this.elvasCallBack(text.Replace("level_", string.Empty), linkContentType.Level);
            }
            else if (text.StartsWith("server_"))
            {
                this.elvasCallBack(text.Replace("server_", string.Empty), linkContentType.Sever);
            }
            else if (text.StartsWith("uid_"))
            {
                this.elvasCallBack(text.Replace("uid_", string.Empty), linkContentType.Uid);
            }
            else if (text.StartsWith("msgAny_"))
            {
                this.elvasCallBack(text.Replace("msgAny_", string.Empty), linkContentType.MsgAny);
            }
        }
    }
}
