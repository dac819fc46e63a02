/*
 * Enumerates where reads come from: cache or network (0), or network only (1).
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource {

        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1,
    }
}
