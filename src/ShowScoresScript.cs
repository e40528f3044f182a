/*
 * Splits a list of per-level scores into two columns. The first half, rounded down, goes on the
 * left and the rest on the right; each entry is a new text prefab labelled L plus its 1-based
 * position.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ShowScoresScript : MonoBehaviour
{
    [SerializeField] GameObject leftGroup, rightGroup, textPrefab;
    public void ShowScores(List<int> scores)
    {
        // With 5 scores, the left column gets L1 and L2 and the right column gets L3 to L5.
        for (int i = 1; i <= scores.Count / 2; i++)
        {
            GameObject newScoreObject = Instantiate(textPrefab, leftGroup.transform);
            var tmp = newScoreObject.GetComponent<TextMeshProUGUI>();
            tmp.text = "L" + i + ": " + scores[i - 1];
        }
        for (int i = (scores.Count / 2) + 1; i <= scores.Count; i++)
        {
            GameObject newScoreObject = Instantiate(textPrefab, rightGroup.transform);
            var tmp = newScoreObject.GetComponent<TextMeshProUGUI>();
            tmp.text = "L" + i + ": " + scores[i - 1];
        }
    }
}
