/*
 * Spawns opponent units after a delay read from global config entry "113". CreateEnemy starts the
 * Create coroutine, which waits, builds a level suffix and checks that the character id is in the
 * character table. If it is, the coroutine asks CharacterLoader to generate one Opponent unit from
 * that entry and the NPC entry keyed by id plus suffix.
 */
using System.Collections;
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class EnemyFactory : MonoBehaviour
{
    public static EnemyFactory Instance;

    private float BornSpacingTime;

    private void Awake()
    {
        Instance = this;
    }

    public void CreateEnemy(BornConfig bornConfig, CharacterData characterData, int level)
    {
        StartCoroutine(Create(bornConfig, characterData, level));
    }

    IEnumerator Create(BornConfig bornConfig, CharacterData characterData, int level)
    {
        yield return Yielders.GetWaitForSeconds(StrategyGameData.Instance.globalDataConfig.globalDataDictionary["113"].value);

        string levelSuffix = string.Empty;
        // Level is zero-based and the suffix is level + 1 padded to two digits: level 0 gives
        // "01", level 9 gives "10".
        if (level < 9)
        {
            levelSuffix = "0" + (level + 1);
        }
        else
        {
            levelSuffix = string.Empty + (level + 1);
        }

        if (StrategyGameData.Instance.characterDataConfig.characterDataDictionary.ContainsKey(characterData.Id))
        {
            CharacterLoader.Instance.GenerateOneUnit(
                StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterData.Id],
                TeamType.Opponent,
                bornConfig,
                StrategyGameData.Instance.npcConfig.npcDataDictionary[characterData.Id + levelSuffix]);
        }
    }
}
