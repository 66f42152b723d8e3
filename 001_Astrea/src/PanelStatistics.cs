/*
 * Shows one CharacterStatistics, either for a single character or as overall stats when it has no
 * character. Initialize stores the source, spawns a pooled StatisticsInfo for each statistic with
 * a loaded copy of its data, and sizes the grid. Reload then refreshes the title and every info
 * entry.
 */
using GalreNia;
using TMPro;
using UnityEngine;

public class PanelStatistics : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private StatisticsInfo statisticsInfoPrefab;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private GridLayoutGroupEx gridLsyoutEx;

    private CharacterStatistics characterStatistics;

    private StatisticsInfo[] infos;

    public void Initialize(CharacterStatistics characterStatistics)
    {
        this.characterStatistics = characterStatistics;
        // On the first Initialize, infos is still null, so this returns at once. The title is set
        // by the next Reload, for example from CanvasStatistics.UpdateCanvas.
        Reload();

        infos = new StatisticsInfo[characterStatistics.GetAllStatistics().Length];
        for (int i = 0; i < characterStatistics.GetAllStatistics().Length; i++)
        {
            StatisticsData dataOriginal = characterStatistics.GetAllStatistics()[i];
            StatisticsInfo statisticsInfo = ReferenceSingleton<PoolHandler>.Instance.GetObject(statisticsInfoPrefab.name, content)
                .GetComponent<StatisticsInfo>();

            // Statistics load under the character's name, or under an empty key for the overall
            // panel.
            if(characterStatistics.HasCharacter)
                dataOriginal.LoadStatisticsData(characterStatistics.GetCharacter().CharacterName, false);
            else
                dataOriginal.LoadStatisticsData("", false);

            // The info receives an instantiated copy of the loaded ScriptableObject, not the
            // shared asset itself.
            statisticsInfo.Initialize(Instantiate(dataOriginal));
            infos[i] = statisticsInfo;
        }
        //code to make the statistics grid always display similar height
        gridLsyoutEx.constraintCount = characterStatistics.GetAllStatistics().Length / 2;
        gridLsyoutEx.constraintCount += characterStatistics.GetAllStatistics().Length % 2;
    }

    public void Reload()
    {
        if (infos is null)
            return;

        if(characterStatistics.HasCharacter is false)
        {
            title.text = ReferenceSingleton<Astrea.LocalizationManager>.Instance.GetLocalizedString("OverallStats");
        }
        else
        {
            bool orionNotUnlocked = false;
            // An Orion panel whose character is still locked shows a question-mark title and skips
            // the level statistics call.
            if (characterStatistics.Orion && characterStatistics.GetCharacter().CharacterProgression.CharacterUnlocked == false)
            {
                title.text = ReferenceSingleton<Astrea.LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
                orionNotUnlocked = true;
            }
            if (orionNotUnlocked == false)
            {
                // The return value of GetLvStatistics is discarded. Only the call is made before
                // the name is shown.
                characterStatistics.GetLvStatistics();
                title.text = characterStatistics.GetCharacter().LocalizedCharacterName;
            }
        }
        for (int i = 0; i < infos.Length; i++)
        {
            infos[i].Reload();
        }
    }
        
    public void Clear()
    {
        // The loop ends only once StoreObject moves each child out of content, since it always
        // takes child 0.
        while (content.childCount > 0)
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(content.GetChild(0).gameObject);
        }
    }
}
