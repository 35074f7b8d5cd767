/*
 * Integer rectangle over grid cells: x, y is the bottom-left cell and width, height count cells,
 * so the max coordinates are inclusive and the rectangle covers cells x through xMax.
 */
using System;
using UnityEngine;

namespace DorreMex.Framework.Math
{
    public struct IntRect
    {
        public readonly static IntRect EmptyRect = new IntRect(0, 0, 0, 0);
        public int x;
        public int y;
        public int width;
        public int height;

        public IntRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Inclusive last cell: x = 2, width = 3 covers cells 2, 3, 4 and gives xMax = 4; a zero
        /// width gives xMax = x - 1.
        /// </summary>
        public int xMax { get { return x + width - 1; } }
        public int yMax { get { return y + height - 1; } }
        public IntVector2 BottomLeftCorner { get { return new IntVector2(x, y); } }
        public IntVector2 BottomRightCorner { get { return new IntVector2(xMax, y); } }
        public IntVector2 TopLeftCorner { get { return new IntVector2(x, yMax); } }
        public IntVector2 TopRightCorner { get { return new IntVector2(xMax, yMax); } }
        /// <summary>
        /// Integer division: x = 0, width = 4 gives (0 + 3) / 2 = 1.
        /// </summary>
        public IntVector2 Center { get { return new IntVector2((x + xMax) / 2, (y + yMax) / 2); } }
        public int Area { get { return width * height; } }

        public bool Contains(IntVector2 p)
        {
            return Contains(p.x, p.y);
        }

        public bool Contains(int x, int y)
        {
            return (x >= this.x && x < (this.x + width)) && (y >= this.y && y < (this.y + height));
        }

        public void Translate(IntVector2 t)
        {
            x += t.x;
            y += t.y;
        }

        /// <summary>
        /// Overlap is computed on inclusive bounds: (0,0,4,4) with (2,2,4,4) gives x = 2 and xMax =
        /// min(3, 5) = 3, so width 2. Without overlap, EmptyRect is returned.
        /// </summary>
        public IntRect Intersect(IntRect r)
        {
            int x = Mathf.Max(this.x, r.x);
            int xMax = Mathf.Min(this.xMax, r.xMax);
            if (xMax >= x)
            {
                int y = Mathf.Max(this.y, r.y);
                int yMax = Mathf.Min(this.yMax, r.yMax);
                if (yMax >= y)
                {
                    return new IntRect(x, y, xMax - x + 1, yMax - y + 1);
                }
            }
            return EmptyRect;
        }
        
        /// <summary>
        /// Returns the bounding box of both rectangles, which also covers any cells lying between
        /// them.
        /// </summary>
        public IntRect Union(IntRect r)
        {
            int xMin = Mathf.Min(x, r.x);
            int xMax = Mathf.Max(this.xMax, r.xMax);
            int yMin = Mathf.Min(y, r.y);
            int yMax = Mathf.Max(this.yMax, r.yMax);

            return new IntRect(xMin, yMin, xMax - xMin + 1, yMax - yMin + 1);
        }
        
        public override string ToString()
        {
            return "Rect: "+x+","+y+" | "+width+","+height;
        }
    }
}
