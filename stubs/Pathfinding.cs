// A small working replacement for the A* pathfinding package (Pathfinding): the Seeker searches for real, by A*
// over a square grid whose cells are blocked where a collider of the obstacle layer lies.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new();
        public bool error;
    }

    /// <summary>The graph's settings, which the scene sets: obstacle layers, cell size, and cells across (centred on 0, 0).</summary>
    public static class GridGraph
    {
        public static LayerMask obstacles;
        public static float nodeSize = 0.5f;
        public static int width = 80;
    }

    public class Seeker : MonoBehaviour
    {
        bool searching;

        public bool IsDone() => !searching;

        /// <summary>Searches at once, and hands the route from start to end, or an error, to the callback.</summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            searching = true;
            var path = Search(start, end);
            searching = false;
            callback(path);
            return path;
        }

        static Path Search(Vector2 start, Vector2 end)
        {
            float size = GridGraph.nodeSize;
            int half = GridGraph.width / 2;
            (int x, int y) Cell(Vector2 p) => ((int)System.MathF.Round(p.x / size), (int)System.MathF.Round(p.y / size));
            Vector2 Centre((int x, int y) c) => new Vector2(c.x * size, c.y * size);
            var from = Cell(start);
            var to = Cell(end);
            var cost = new Dictionary<(int x, int y), float> { [from] = 0 };
            var previous = new Dictionary<(int x, int y), (int x, int y)>();
            var blocked = new Dictionary<(int x, int y), bool>();
            var open = new PriorityQueue<(int x, int y), float>();
            open.Enqueue(from, 0);
            while (open.TryDequeue(out var cell, out _))
            {
                if (cell == to)
                {
                    var path = new Path();
                    for (var c = to; c != from; c = previous[c]) path.vectorPath.Insert(0, Centre(c));
                    path.vectorPath.Insert(0, start);
                    path.vectorPath[^1] = end;
                    return path;
                }
                for (var dx = -1; dx <= 1; dx++)
                    for (var dy = -1; dy <= 1; dy++)
                    {
                        var next = (x: cell.x + dx, y: cell.y + dy);
                        if (next == cell || System.Math.Abs(next.x) > half || System.Math.Abs(next.y) > half) continue;
                        if (!blocked.TryGetValue(next, out var wall))
                            blocked[next] = wall = next != to && Physics2D.OverlapCircle(Centre(next), size / 2, GridGraph.obstacles) != null;
                        var g = cost[cell] + (dx != 0 && dy != 0 ? 1.41421f : 1);
                        if (wall || cost.TryGetValue(next, out var known) && known <= g) continue;
                        cost[next] = g;
                        previous[next] = cell;
                        open.Enqueue(next, g + Vector2.Distance(Centre(next), Centre(to)) / size);
                    }
            }
            return new Path { error = true };
        }
    }
}
