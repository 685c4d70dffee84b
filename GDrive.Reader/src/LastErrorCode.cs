/*
 * Explicit numeric codes for how a download or connection last ended; the values don't follow
 * declaration order.
 */
namespace GDrive.Reader
{
    public enum LastErrorCode : int
    {
        Other = 0,
        DownloadCompleted = 2,
        NetworkNotAvaliable = 1,
        NetConnectionDisconnected = 3,
        LoginFailed = 4,
        DownloadingStopExplicitly = 5,
    }
}
