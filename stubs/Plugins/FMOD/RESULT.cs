// Stand-in for the FMOD Studio sound device (no sound is made): the result codes its calls return.
namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_FILE_NOTFOUND,
        ERR_INVALID_HANDLE,
        ERR_EVENT_NOTFOUND,
        ERR_VERSION,
    }
}
