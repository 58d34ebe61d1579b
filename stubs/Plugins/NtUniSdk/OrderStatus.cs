// Stand-in for the UniSDK sign-in and billing SDK: the states of an order, numbered as
// ConstProp.S_PREPARING .. S_SDK_CHECK_ERR.
namespace NtUniSdk.Unity3d
{
    public enum OrderStatus
    {
        OS_PREPARING = ConstProp.S_PREPARING,
        OS_SDK_CHECKING = ConstProp.S_SDK_CHECKING,
        OS_SDK_CHECK_OK = ConstProp.S_SDK_CHECK_OK,
        OS_SDK_CHECK_ERR = ConstProp.S_SDK_CHECK_ERR,
    }
}
