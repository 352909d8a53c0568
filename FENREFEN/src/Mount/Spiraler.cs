namespace FENREFEN.Mount
{
    /// <summary>
    /// Walks a square spiral of grid steps around the origin: (0,0), (1,0), (1,1), (0,1), (-1,1),
    /// (-1,0), (-1,-1), (0,-1), (1,-1), (2,-1), ... X and Y are the current step counts.
    /// </summary>
    public class Spiraler
    {
        private int _index;

        public int X { get; private set; }
        public int Y { get; private set; }

        public void Reset()
        {
            _index = 0;
            X = 0;
            Y = 0;
        }

        public void Next()
        {
            MoveTo(_index + 1);
        }

        public void Previous()
        {
            if (_index > 0)
                MoveTo(_index - 1);
        }

        private void MoveTo(int index)
        {
            int x = 0, y = 0, dx = 1, dy = 0, legLength = 1, stepsInLeg = 0, legsDone = 0;
            for (int i = 0; i < index; i++)
            {
                x += dx;
                y += dy;
                if (++stepsInLeg == legLength)
                {
                    stepsInLeg = 0;
                    // Turn left; every second leg is one step longer.
                    int t = dx; dx = -dy; dy = t;
                    if (++legsDone % 2 == 0)
                        legLength++;
                }
            }
            _index = index;
            X = x;
            Y = y;
        }
    }
}
