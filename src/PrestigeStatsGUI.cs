/*
 * Shows progress toward three stat goals of 50, 15 and 200 as counters and an overall percentage
 * bar, refreshed on each PlayerDataModel change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrestigeStatsGUI : MonoBehaviour
{
    PlayerDataModel currentUserStats;

    [SerializeField] private Text bruutsDestroyedText;
    [SerializeField] private Text arenaPlayedText;
    [SerializeField] private Text SquadsDestroyedText;
    [SerializeField] private Text progressText;
    [SerializeField] private Image progressBar;

    /// <summary>
    /// The three stat events refresh the panel; OnDestroy removes the subscriptions.
    /// </summary>
    private void Start()
    {
        currentUserStats = DependenciesContainer.Instance.User.PlayerDataModel;
        currentUserStats.OnChangeArmiesKilled += EditStatUI;
        currentUserStats.OnChangeHeroesKilled += EditStatUI;
        currentUserStats.OnChangeMatchesPlayed += EditStatUI;
        EditStatUI();
    }

    private void OnDestroy()
    {
        // Start may never have run, if the panel was never opened.
        if (currentUserStats == null) return;
        currentUserStats.OnChangeArmiesKilled -= EditStatUI;
        currentUserStats.OnChangeHeroesKilled -= EditStatUI;
        currentUserStats.OnChangeMatchesPlayed -= EditStatUI;
    }

    private void EditStatUI()
    {
        // Counts are shown raw, so 60 heroes reads 60/50 while that goal's share of the bar stays
        // capped.
        bruutsDestroyedText.text = currentUserStats.Heroeskilled + "/50";
        arenaPlayedText.text = currentUserStats.MatchesPlayed + "/15";
        SquadsDestroyedText.text = currentUserStats.ArmiesKilled + "/200";
        
        // Example: heroes 25, matches 15, armies 100 give (50 + 100 + 50) / 3 ≈ 66.7, shown as 67%
        // with a 0.667 fill.
        float currentProcentage = GetProgessProcentage();
        progressText.text = Mathf.Round(currentProcentage) + "%";
        progressBar.fillAmount = currentProcentage / 100;
    }

    private float GetProgessProcentage()
    {
        float resultProcentage = 0f;
        // 100/50 is integer division giving exactly 2; the other two terms need float division,
        // since integer 100/200 would be 0. Each term is clamped to 100 so one finished goal
        // cannot cover another.
        resultProcentage +=  Mathf.Clamp(100/50 * currentUserStats.Heroeskilled, 0f, 100f);
        resultProcentage += Mathf.Clamp(100f/15 * currentUserStats.MatchesPlayed, 0f, 100f);
        resultProcentage +=  Mathf.Clamp(100f/200 * currentUserStats.ArmiesKilled, 0f, 100f);

        // Averaging three terms each capped at 100 keeps the result within 0 to 100 for
        // non-negative counts.
        return resultProcentage /3;
    }


}
