/// <summary>
/// Decides whether a tutorial stage may run, and shows its menu when the stage is not yet
/// completed. Gig, BackFromGig, BackFromStore and Ad each require an earlier stage to be complete.
/// All other stages start with no prerequisite.
/// </summary>
public class TutorialChecker : Singleton<TutorialChecker> {
    public bool CheckTutorialStatusFor(Constants.TutorialStages stage) {
        switch (stage) {
            case Constants.TutorialStages.Gig:
                // Once NameAsking is done this returns true. If Gig itself is still incomplete,
                // the GigPrematureExit stage is shown rather than Gig.
                if (Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.NameAsking)) {
                    if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(stage)) {
                        TutorialMenu.Show(Constants.TutorialStages.GigPrematureExit);
                    }

                    return true;
                }
                break;
            case Constants.TutorialStages.BackFromGig:
                if (Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Gig)) {
                    CheckAndStart(stage);
                    return true;
                }
                break;
            case Constants.TutorialStages.BackFromStore:
                if (Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.BackFromGig)) {
                    CheckAndStart(stage);
                    return true;
                }
                break;
            case Constants.TutorialStages.Ad:
                if (Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.BackFromStore)) {
                    CheckAndStart(stage);
                    return true;
                }
                break;
            default:
                CheckAndStart(stage);
                return true;
        }

        // Reached only when the required earlier stage is incomplete; nothing is shown.
        return false;
    }

    private void CheckAndStart(Constants.TutorialStages stage) {
        // Completed stages are never shown again.
        if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(stage)) {
            TutorialMenu.Show(stage);
        }
    }
}
