/*
 * Shows one statistic's name, value and value colour in a row, taking spacing from the current
 * language; Initialize stores the data and fills the texts, and Reload redraws them.
 */
using Astrea;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsInfo : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI nameTMP;
    [SerializeField] private TextMeshProUGUI valueTMP;
    [SerializeField] private HorizontalLayoutGroup horizontalLayoutGroup;

    StatisticsData statisticsData;

    float spacingDefault;

    void Awake()
    {
        // Read before any Populate call changes spacing, so the original value can be restored
        // later.
        spacingDefault = horizontalLayoutGroup.spacing;
    }
    public void Initialize(StatisticsData statisticsData)
    {
        this.statisticsData = statisticsData;

        Populate();
    }

    private void Populate()
    { 
        nameTMP.text = statisticsData.GetCustomName();
        valueTMP.text = statisticsData.GetValue();
        valueTMP.color = statisticsData.GetColor();

        // Zero when the current language ignores spacing.
        horizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingDefault;
    }

    /// <summary>
    /// Redraws from the data given to Initialize, so it needs Initialize called first.
    /// </summary>
    public void Reload()
    {
        Populate();
    }
}
