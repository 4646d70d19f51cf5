/*
 * Stateless 2D geometry helpers on floats and Vector2. They cover segment crossing,
 * point-in-triangle, point-in-strip and axis-aligned box tests, distance to and closest point on a
 * line, two easing curves and a direction angle.
 */
using UnityEngine;
using System;

public class RMath
{
    //http://www.gamedev.net/community/forums/topic.asp?topic_id=537909
    public static bool RayToLineSegmentIntersection(float x1_, float y1_, float x2_, float y2_, float x3_, float y3_, float x4_, float y4_)
    {
        bool result = false;
        // Equal slopes, including two vertical segments pointing the same way, skip the test; the
        // zero-denominator check catches the remaining parallel cases.
        if ((y2_ - y1_) / (x2_ - x1_) != (y4_ - y3_) / (x4_ - x3_))
        {
            float ua, ub;
            float deno = (x2_ - x1_) * (y4_ - y3_) - (y2_ - y1_) * (x4_ - x3_);
            if (deno != 0)
            {
                // ua and ub locate the crossing along each segment, 0 at its start and 1 at its
                // end, so true means the segments themselves cross. Example: (0,0)-(2,2) against
                // (0,2)-(2,0) gives ua = ub = 0.5.
                ua = ((y1_ - y3_) * (x4_ - x3_) - (x1_ - x3_) * (y4_ - y3_)) / deno;
                ub = ((y1_ - y3_) * (x2_ - x1_) - (x1_ - x3_) * (y2_ - y1_)) / deno;
                if (ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1)
                {
                    result = true;
                }
            }
        }

        return result;
    }

    public static Boolean PointInsideTrigon(Vector2 s, Vector2 a, Vector2 b,Vector2 c)
    {
        float as_x = s.x - a.x;
        float as_y = s.y - a.y;

        // s_ab records which side of edge ab the point lies on; s must then lie on the other side
        // of ac and the same side of bc to be inside abc. The strict comparisons decide points
        // exactly on an edge.
        bool s_ab = (b.x - a.x) * as_y - (b.y - a.y) * as_x > 0f;

        if ((c.x - a.x) * as_y - (c.y - a.y) * as_x > 0f == s_ab) return false;

        if ((c.x - b.x) * (s.y - b.y) - (c.y - b.y) * (s.x - b.x) > 0f != s_ab) return false;

        return true;
    }

    public static Boolean PointInBox(Vector2 from, Vector2 to, float boxWidth, Vector2 point)
    {
        float boxX1 = from.x;
        float boxY1 = from.y;

        float boxX2 = to.x;
        float boxY2 = to.y;

        float pointX = point.x;
        float pointY = point.y;

        float boxVectorX = boxX2 - boxX1;
        float boxVectorY = boxY2 - boxY1;

        float pointVectorX = pointX - boxX1;
        float pointVectorY = pointY - boxY1;

        float a1 = pointVectorX * boxVectorX + pointVectorY * boxVectorY;
        float a2 = boxVectorX * boxVectorX + boxVectorY * boxVectorY;

        // b is the point's projection along the segment, 0 at from and 1 at to; outside that range
        // the point lies beyond an end.
        float b = a1 / a2;

        if (b < 0) return false;
        if (b > 1.0f) return false;

        // Holds half the width squared, so it compares directly with the squared distance below.
        // Example: from (0,0), to (10,0), width 4, point (5,1.5): b 0.5, squared distance 2.25
        // against 4, so true.
        float boxHalfWidth = (boxWidth * boxWidth) / 4.0f;

        float xx = pointX - (boxX1 + b * boxVectorX);
        float yy = pointY - (boxY1 + b * boxVectorY);

        float dist = xx * xx + yy * yy;

        if (dist <= boxHalfWidth && dist >= -boxHalfWidth)
            return true;

        return false;
    }

    /// <summary>
    /// Applies the PointInBox test to two points against one strip and returns flags: 1 for point1
    /// inside, 2 for point2, 3 for both, 0 for neither.
    /// </summary>
    public static Byte PointInBox2(Vector2 from, Vector2 to, float boxWidth, Vector2 point1, Vector2 point2)
    {
        Byte temp = 0;

        float boxX1 = from.x;
        float boxY1 = from.y;

        float pointX1 = point1.x;
        float pointY1 = point1.y;

        float pointX2 = point2.x;
        float pointY2 = point2.y;

        float boxX2 = to.x;
        float boxY2 = to.y;

        float point1VectorX = pointX1 - boxX1;
        float point1VectorY = pointY1 - boxY1;

        float point2VectorX = pointX2 - boxX1;
        float point2VectorY = pointY2 - boxY1;

        float boxVectorX = boxX2 - boxX1;
        float boxVectorY = boxY2 - boxY1;

        // Compute dot products
        float dot1 = point1VectorX * boxVectorX + point1VectorY * boxVectorY;
        float dot2 = point2VectorX * boxVectorX + point2VectorY * boxVectorY;
        float dot11 = boxVectorX * boxVectorX + boxVectorY * boxVectorY;

        // Compute barycentric coordinates
        float u = dot1 / dot11;
        float v = dot2 / dot11;

        //point1
        if ((u >= 0.0f) && (u <= 1.0f))
        {
            float boxHalfWidth = boxWidth * boxWidth * 0.5f * 0.5f;

            float xx = pointX1 - (boxX1 + u * boxVectorX);
            float yy = pointY1 - (boxY1 + u * boxVectorY);

            float dist = xx * xx + yy * yy;

            if (dist <= boxHalfWidth && dist >= -boxHalfWidth)
            {
                temp = 1;
            }
        }

        if ((v >= 0.0f) && (v <= 1.0f))
        {
            float boxHalfWidth = boxWidth * boxWidth * 0.5f * 0.5f;

            float xx = pointX2 - (boxX1 + v * boxVectorX);
            float yy = pointY2 - (boxY1 + v * boxVectorY);

            float dist = xx * xx + yy * yy;

            if (dist <= boxHalfWidth && dist >= -boxHalfWidth)
            {
                temp = (Byte)(temp + 2);
            }
        }

        return temp;
    }

    /// <summary>
    /// Inclusive test against the axis-aligned box with corners from and to, given in either order.
    /// </summary>
    public static Boolean IsInBox(Vector2 from, Vector2 to, Vector2 point)
    {
        if ((point.x >= Mathf.Min(from.x, to.x) && point.x <= Mathf.Max(from.x, to.x)) && (point.y >= Mathf.Min(from.y, to.y) && point.y <= Mathf.Max(from.y, to.y)))
            return true;

        return false;
    }

    /// <summary>
    /// Measures to the infinite line through A and B, not the segment, computing in float before
    /// widening to Double.
    /// </summary>
    public static Double LinePointDistSqr(Vector2 A, Vector2 B, Vector2 P)
    {
        float BAx = B.x - A.x;
        float BAy = B.y - A.y;
        float PAx = P.x - A.x;
        float PAy = P.y - A.y;

        // Squared cross product over squared length: the square of P's distance from line AB.
        float cross = BAx * PAy - BAy * PAx;
        return cross * cross / (BAx * BAx + BAy * BAy);
    }

    public static Vector2 GetClosetPoint(Vector2 A, Vector2 B, Vector2 P, Boolean segmentClamp)
    {
        Vector2 AP = P - A;
        Vector2 AB = B - A;
        float ab2 = AB.x * AB.x + AB.y * AB.y;
        float ap_ab = AP.x * AB.x + AP.y * AB.y;
        // t is P's projection along AB, 0 at A and 1 at B. Example: A (0,0), B (10,0), P (15,3)
        // gives t 1.5, so (15,0) unclamped or (10,0) clamped.
        float t = ap_ab / ab2;

        if (segmentClamp)
        {
            if (t < 0f)
            {
                t = 0f;
            }
            else if (t > 1f)
            {
                t = 1f;
            }
        }

        Vector2 closestPoint = A + AB * t;

        return closestPoint;
    }

    public static float EaseOutBack(float t, float b, float c, float d, float s = 1.70158f)
    {
        // t is elapsed time, b the start, c the change, d the duration and s the overshoot;
        // rescaled, t runs from -1 to 0, so time 0 yields b and time d yields b + c.
        t = t / d - 1f;

        return c * ((t) * t * ((s + 1) * t + s) + 1) + b;
    }

    public static float EaseOut(float linearStep, int power)
    {
        if (linearStep >= 1f)
            return 1f;
        if (linearStep <= 0f)
            return 0f;

        // Mirrors (x-1)^power so the curve rises from 0 to 1 for odd and even powers alike.
        // Example: step 0.5 gives 0.75 with power 2 and 0.875 with power 3.
        int flip = power % 2 == 0 ? -1 : 1;
        return flip * (Mathf.Pow(linearStep - 1, power) + flip);
    }

    public static float Vector2AngleDeg(Vector2 point1, Vector2 point2)
    {
        // Direction from point1 to point2 in degrees from the positive x axis, between -180 and
        // 180.
        return (Mathf.Atan2(point2.y - point1.y, point2.x - point1.x)) * Mathf.Rad2Deg;
    }
}
