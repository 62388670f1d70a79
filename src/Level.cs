/*
 * A plain record of a level's name and its counts of collected sheep and flowers, marked
 * serializable.
 */
using System;
using UnityEngine;

[Serializable]
public class Level {
    /// <summary>
    /// Leaves Name null and both counts at zero.
    /// </summary>
    public Level() {
    }

    public Level(string name) {
        Name = name;
    }

    public Level(string name, int sheep, int flowers) {
        Name = name;
        CollectedSheep = sheep;
        CollectedFlowers = flowers;
    }

    public string Name { get; set; }
    public int CollectedSheep { get; set; }
    public int CollectedFlowers { get; set; }
}
