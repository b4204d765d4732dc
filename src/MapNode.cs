namespace EllaLor
{
    /// <summary>
    /// A cell of a room: x is the column, y the row counted from the top. (-1,-1) means "none".
    /// </summary>
    [System.Serializable]
    public struct MapNode
    {
        public int x;
        public int y;

        public MapNode(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static MapNode operator +(MapNode a, MapNode b)
        {
            return new MapNode(a.x + b.x, a.y + b.y);
        }

        public static bool operator ==(MapNode a, MapNode b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(MapNode a, MapNode b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is MapNode && this == (MapNode)obj;
        }

        public override int GetHashCode()
        {
            return x * 397 ^ y;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
