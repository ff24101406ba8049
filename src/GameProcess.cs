/*
 * Lists the states the game can be in, from active play and pause to menus and social panels.
 */
namespace net.priririx.chumpyjump
{
    public enum GameProcess
    {
        Active,
        GameOver,
        Menu,
        VkPanel,
        VkLoginScreen,
        VkFriends,
        VkRateTable,
        Loading,
        Settings,
        Pause,
        Victory,
        Shop,
        VkInviteFriendsForRewarded
    }
}
