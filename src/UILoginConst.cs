/*
 * Holds string keys for login failure cases; each value is the constant's name without the leading
 * k, in lower case.
 */
using UnityEngine;

public class UILoginConst
{
    public const string kLOGIN_NONE_UID = "login_none_uid";

    public const string kLOGIN_SAUTH_ERROR = "login_sauth_error";

    public const string kLOGIN_NO_NETWORK = "login_no_network";

    public const string kLOGIN_WWW_ERROR = "login_www_error";

    public const string kLOGIN_CONN_ERROR_TIP = "login_conn_error_tip";

    public const string kLOGIN_SERVER_LIST_ERROR = "login_server_list_error";

    public const string kLOGIN_SERVER_EMPTY_LIST = "login_server_empty_list";
}
