/*
 * Fills the sector-details panel with the region title and one pooled loot row per resource, each
 * row's icon looked up by the resource key.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class SectorDetails : MonoBehaviour
{
    public Text titleText;
    public GameObject lootContainer;
    public SectorDetailLoot lootPrefab;

    private GOPool<SectorDetailLoot> _lootPool;

    public void SetRegion(string name, Dictionary<string, int> loot)
    {
        // The pool is built on first use, so lootPrefab must be assigned before the first call.
        if (_lootPool == null)
            _lootPool = GOPool.Create(lootPrefab);
        titleText.text = Models.i18n.Get("map.targetDetails", "name", name);
        _lootPool.Mark();
        foreach (var lootTuple in loot)
            _lootPool.AddTo(lootContainer).SetData(scene.ResourceHolder.rewardImagesNamed[lootTuple.Key], lootTuple.Value);
        _lootPool.Trim();
    }
}
