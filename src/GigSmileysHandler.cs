/*
 * Lights the gig's smileys as the score reaches the gig's star requirements, counted as
 * GameController counts stars.
 */
using UnityEngine;

public class GigSmileysHandler : Singleton<GigSmileysHandler>
{
    [SerializeField] private SmileysHandler _smileysHandler;

    public void UpdateSmileys(int score)
    {
        var starRequirements = Singleton<GigInitials>.Instance.GigSetup.StarRequirements;
        var stars = 0;

        for (var i = 1; i < starRequirements.Length; i++)
        {
            if (score >= starRequirements[i])
                stars = i;
        }

        _smileysHandler.SetupSmileys(stars, starRequirements.Length - 1);
    }
}
