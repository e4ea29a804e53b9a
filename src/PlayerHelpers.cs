/*
 * Maps team indices 0 to 3 to colors. GetTeamColor reads the matching GameData.TEAM_COLORS entry
 * and GetAlternativeTeamColor returns a fixed color per team. Any other index, such as -1 or 4,
 * yields black from both.
 */
using UnityEngine;

public static class PlayerHelpers
{
    public static Color GetTeamColor(int team)
    {
        switch (team)
        {
            case 0:
                return GameData.TEAM_COLORS[0];

            case 1:
                return GameData.TEAM_COLORS[1];

            case 2:
                return GameData.TEAM_COLORS[2];

            case 3:
                return GameData.TEAM_COLORS[3];

            default:
                return new Color(0, 0, 0);
        }
    }

    public static Color GetAlternativeTeamColor(int team)
    {
        switch (team)
        {
            case 0:
                return new Color(0.3019608f, 0.87058824f, 1);

            case 1:
                return new Color(1, 0.33333334f, 0.27058825f);

            case 2:
                return new Color(1, 0.87058824f, 0.23529412f);

            case 3:
                return new Color(0.5686275f, 1, 0.2627451f);

            default:
                return new Color(0, 0, 0);
        }
    }
}
