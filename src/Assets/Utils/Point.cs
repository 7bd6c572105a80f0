/*
 * Holds an integer x and y pair, copied by value as a struct.
 */
using UnityEngine;

/// <summary>
/// This class is responsible for holding ints together
/// </summary>
public struct Point {
    public int x;
    public int y;

    public Point(int x, int y) {
        this.x = x;
        this.y = y;
    }
}
