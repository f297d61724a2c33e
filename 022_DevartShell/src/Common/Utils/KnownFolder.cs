/*
 * Names of common user folders, with implicit values 0 to 10 in declaration order.
 */
namespace Devart.Shell.Common.Utils;

public enum KnownFolder
{
    Contacts, Desktop, Documents, Downloads, Favorites, Links, Music, Pictures, SavedGames, SavedSearches, Videos
}
