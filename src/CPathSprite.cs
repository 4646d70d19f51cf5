/*
 * Draws a polyline as textured quads, one per pair of consecutive points, each as wide as the
 * path. Each Add or Remove calls SetupSlices, which reallocates the vertex arrays and marks them
 * dirty. UpdateLocalVertices then rebuilds every quad from the point list, and PopulateRenderLayer
 * copies them, transformed, into the stage's facets. Indices in _pathSegments mark segment-end
 * points; the edge leaving such a point gets no quad, so one sprite can hold several separate
 * strokes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPathSprite : FSprite
{
    private Vector2[] _uvVertices;
    private readonly List<Vector2> _pathPoints;
    /// <summary>
    /// Indices of points added through AddSegmentEnd; AddPointAtIndex shifts them so each keeps
    /// naming the same point.
    /// </summary>
    private List<int> _pathSegments;
    
    private float _pathWidth = 15.0f;


	public CPathSprite(string imageName) 
	{
        // create empty segment to store everything in
        _pathPoints = new List<Vector2>(4000);
		_pathSegments = new List<int>();

        Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(imageName), 0);
        // hack to make non-visible shapes to draw
        _isAlphaDirty = true;

        // start stuff off
        UpdateLocalVertices();

    }
	
	public override void HandleElementChanged()
	{
		SetupSlices();		
	}
	
	public void SetupSlices()
	{
        _areLocalVerticesDirty = true;
        // One slot per consecutive point pair, gap edges included, and Max guards the empty list.
        // UpdateLocalVertices packs quads without slots for gaps, so leftover slots at the end
        // stay zero from this allocation.
        _localVertices = new Vector2[Mathf.Max(0, _pathPoints.Count-1) * 4];
        _uvVertices = new Vector2[Mathf.Max(0, _pathPoints.Count-1) * 4];
        _numberOfFacetsNeeded = _localVertices.Length / 4;
 		
		if (_isOnStage)
		{
			_stage.HandleFacetsChanged();
		}
	}

    public override void UpdateLocalVertices()
    {
        _areLocalVerticesDirty = false;


        Rect uvRect = element.uvRect;

        // just start with identity
        // changed, our geometry data is now full-screen, as the shader
        // does all the work
        _textureRect.x = 0.0f;
        _textureRect.y = 0.0f;
        // Bounds are reported as the whole screen, whatever area the path covers.
        _textureRect.width = Futile.screen.width;
        _textureRect.height = Futile.screen.height;

        _localRect = _textureRect;

        float uMin = uvRect.xMin;
        float vMin = uvRect.yMin;
        float vMax = uvRect.yMax;

        float halfWidth = _pathWidth / 2.0f;


        int pointIndex = 0;
		float lastDistance = 0.0f;
		
		// define before loop
		Vector2 direction = Vector2.zero;
		Vector2 perpendicular = Vector2.zero;
		Vector2 nextPerpendicular = Vector2.zero;
		Vector2 nextDirection = Vector2.zero;
		Vector2 previousPoint = Vector2.zero;
		Vector2 currentPoint = Vector2.zero;
		
		int previousEndIndex = -1;
		
        // we need to first triangulate all segments
        for (int i = 0; i <= _pathSegments.Count; i++)
        {
            // Pass i covers the points after the previous marker up to marker i, and the extra
            // pass i == Count covers the rest. With markers [3] and six points, pass 0 builds
            // edges 0-1, 1-2 and 2-3. Pass 1 starts at 5, steps back to 4 and builds edge 4-5, so
            // edge 3-4 becomes the gap.
            int acualFirst = previousEndIndex + 1;
            if (i < _pathSegments.Count)
            {
                previousEndIndex = _pathSegments[i] + 1;
                if (acualFirst > 0)acualFirst--;
            }

            if (i == _pathSegments.Count)
            {
                previousEndIndex = _pathPoints.Count  ;
                if (acualFirst > 0) acualFirst--;
            }

            for (int j = acualFirst; j < previousEndIndex-1; j++)
            {
                if (j == acualFirst)
                {
                	// simple direction and perpendicular vector of an edge
                    direction = _pathPoints[j + 1] - _pathPoints[j];
                    direction.Normalize();
                    // The direction turned left by 90 degrees and scaled to half the width.
                    // Direction (1,0) with width 15 gives (0,7.5), so start point (10,0) yields
                    // corners (10,7.5) and (10,-7.5).
                    perpendicular.Set(-direction.y * halfWidth, direction.x * halfWidth);

                    // first edge
                    currentPoint.Set(_pathPoints[j].x + perpendicular.x, _pathPoints[j].y + perpendicular.y);
                    previousPoint.Set(_pathPoints[j].x - perpendicular.x, _pathPoints[j].y - perpendicular.y);
                }

                // next point perpendicular
                if (j >= previousEndIndex - 2)
                {
                    // The last edge of a range has no following point, so its end corners reuse
                    // the current direction.
                    nextPerpendicular.Set(-direction.y * halfWidth, direction.x * halfWidth);
                }
                else
                {
                    nextDirection = _pathPoints[j + 2] - _pathPoints[j];
                    nextDirection.Normalize();
                    // Up to rounding the sum equals nextDirection, so the corners at point j+1 sit
                    // across the chord from point j to point j+2.
                    Vector2 avgNormal = direction + (nextDirection - direction);

                    nextPerpendicular.Set(-avgNormal.y, avgNormal.x);
                    nextPerpendicular.Normalize();
                    nextPerpendicular *= halfWidth;
                }

                // Corner order is start minus side, start plus side, end plus side, end minus
                // side.
                _localVertices[pointIndex] = previousPoint;
                _localVertices[pointIndex + 1] = currentPoint;

                _localVertices[pointIndex + 2].Set(_pathPoints[j + 1].x + nextPerpendicular.x, _pathPoints[j + 1].y + nextPerpendicular.y);
                _localVertices[pointIndex + 3].Set(_pathPoints[j + 1].x - nextPerpendicular.x, _pathPoints[j + 1].y - nextPerpendicular.y);

                // remove cornors that are to short, might cause disconnected pieces, but will give much better performance
                if ((_localVertices[pointIndex + 3] - _localVertices[pointIndex]).SqrMagnitude() < 7.2f)
                {
                    // A squared distance below 7.2 means a side shorter than about 2.7 units.
                    // Folding the end corner onto the start corner makes the quad a triangle on
                    // that side.
                    _localVertices[pointIndex + 3] = _localVertices[pointIndex];
                }

                if ((_localVertices[pointIndex + 2] - _localVertices[pointIndex + 1]).SqrMagnitude() < 7.2f)
                {
                    _localVertices[pointIndex + 2] = _localVertices[pointIndex + 1];
                }

                if (_localVertices[pointIndex] == _localVertices[pointIndex + 1])
                {
                    Debug.Log("Error oldVertex: " + j);
                }

                if (_localVertices[pointIndex + 2] == _localVertices[pointIndex + 3])
                {
                    Debug.Log("Error vertex2 and 3: " + j);
					Debug.Log(_pathPoints[j+1]);
					Debug.Log(nextPerpendicular);
                }

                float distance = (_pathPoints[j + 1] - _pathPoints[j]).magnitude;
                // u advances by edge length in source pixels scaled to uv width: source width 64,
                // uv width 0.25 and length 16 give 0.0625.
                float deltaDistance = uvRect.width * distance / element.sourceRect.width;

                _uvVertices[pointIndex].Set(uMin + lastDistance, vMin);
                _uvVertices[pointIndex + 1].Set(uMin + lastDistance, vMax);
                _uvVertices[pointIndex + 2].Set(uMin + lastDistance + deltaDistance, vMax);
                _uvVertices[pointIndex + 3].Set(uMin + lastDistance + deltaDistance, vMin);

                lastDistance += deltaDistance;


                perpendicular = nextPerpendicular;
                direction = nextDirection;
                // The next quad starts from these end corners, after any folding, so neighbouring
                // quads share an edge.
                currentPoint = _localVertices[pointIndex + 2];
                previousPoint = _localVertices[pointIndex + 3];

                pointIndex += 4;


            }


        }


        _isMeshDirty = true;

    }

    public override void PopulateRenderLayer()
    {
        // Nothing is written until the sprite is on stage with facets assigned. Quad i lands at
        // facet _firstFacetIndex + i, each corner taken through the concatenated matrix and
        // coloured with the current alpha colour.
        if (_isOnStage && _firstFacetIndex != -1)
        {
            _isMeshDirty = false;


            int localIndex = 0;
            for (int i = 0; i < _localVertices.Length/4; i++)
            {
                localIndex = i * 4;

				int index0 = (_firstFacetIndex + i) * 4;
				int index1 = index0 + 1;
				int index2 = index0 + 2;
				int index3 = index0 + 3;


				Vector3[] vertices = _renderLayer.vertices;
				Vector2[] uvs = _renderLayer.uvs;
				Color[] colors = _renderLayer.colors;

                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[index0], _localVertices[localIndex], 0f);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[index1], _localVertices[localIndex + 1], 0f);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[index2], _localVertices[localIndex + 2], 0f);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[index3], _localVertices[localIndex + 3], 0f);

                uvs[index0] = _uvVertices[localIndex];
                uvs[index1] = _uvVertices[localIndex + 1];
                uvs[index2] = _uvVertices[localIndex + 2];
                uvs[index3] = _uvVertices[localIndex + 3];

                colors[index0] = _alphaColor;
                colors[index1] = _alphaColor;
                colors[index2] = _alphaColor;
                colors[index3] = _alphaColor;
            }

            _renderLayer.HandleVertsChange();
        }
    }


    public void AddPoint(Vector2 point)
    {
       

        // quick and dirty test
        if (GetPointCount() > 0)
            if ((point - GetLastPoint()).magnitude > 5.1f)
            {
                // Logs a jump over 5.1 units unless the last point is a marker, where a jump is
                // expected; the point is added either way.
                if (_pathSegments.Count == 0 || _pathSegments[_pathSegments.Count - 1] != GetPointCount() - 1)
                {

                    Debug.Log("Point to far away: " + point + " lastPoint: " + GetLastPoint());
                    Debug.Log(_pathSegments.Count + " - " + GetPointCount() + " - " + (_pathSegments.Count > 0 ? _pathSegments[_pathSegments.Count - 1] : -1));
                }
            }

        if (GetPointCount() > 0)
            if ((point - GetLastPoint()).magnitude < 0.1f)
            {
                Debug.Log("Point to close: " + point);
            }

        _pathPoints.Add(point);
        SetupSlices();
    }

    public void AddPointAtIndex(Vector2 point, int index)
    {
        _pathPoints.Insert(index, point);
        // Markers at or after the insertion point move up by one: markers [3] with an insert at 2
        // become [4].
        for (int i = 0; i < _pathSegments.Count; i++)
            if (_pathSegments[i] >= index) _pathSegments[i]++;
        SetupSlices();
    }


    public void AddSegmentEnd(Vector2 point)
    {
        // Records the index the point is about to receive, so the edge leaving this point becomes
        // a gap.
        _pathSegments.Add(_pathPoints.Count);
        AddPoint(point);
    }

    public int GetPointCount()
    {
        return _pathPoints.Count;
    }

    public Vector2 GetFirstPoint()
    {
        return _pathPoints[0];
    }

    public Vector2 GetLastPoint()
    {
        return _pathPoints[_pathPoints.Count - 1];
    }

    public Vector2 GetIndexPoint(int index)
    {
        return _pathPoints[index];
    }

    /// <summary>
    /// If the last inserted point was the end of the segment.
    /// </summary>
    /// <param name="deltaIndex"> Optionally with a delta if we expect to add a point now.</param>
    /// <returns></returns>
    public bool GetSegmentEnd(int deltaIndex = 0)
    {
        return _pathSegments.Count > 0 && _pathSegments[_pathSegments.Count - 1] == _pathPoints.Count - 1 + deltaIndex;
    }

    public bool IsPointSegmentEnd(int pointIndex)
    {
        for (int i = 0; i < _pathSegments.Count; i++)
        {
            // True for the point right after a marker, where the next piece starts.
            if (_pathSegments[i] == pointIndex - 1)
                return true;
        }
        return false;
    }

    public void RemovePointLast()
    {
        if (_pathPoints.Count > 0)
        {
            _pathPoints.RemoveAt(_pathPoints.Count - 1);
            // Delta 1 asks whether the removed point was the last marker. For points 0..4 with
            // markers [4], Count becomes 4 and 4 - 1 + 1 == 4, so the marker is dropped.
            if (GetSegmentEnd(1)) _pathSegments.RemoveAt(_pathSegments.Count - 1);
            SetupSlices();
        }
    }

    public void RemoveAllPoints()
    {
        _pathPoints.Clear();
        _pathSegments.Clear();

        // for some reason we need to invalidate this shape
        _isAlphaDirty = true;
        SetupSlices();
    }

    public List<Vector2> GetPointList()
    {
        // Returns the live list, so edits made through it skip SetupSlices and leave the quads
        // unchanged.
        return _pathPoints;
    }

    public float PathWidth
    {
        get { return _pathWidth; }
        set { _pathWidth = value; }
    }

    public Vector2 CatmullRom(Vector2 P0, Vector2 P1, Vector2 P2, Vector2 P3, float t) 
    {
        // Uniform Catmull-Rom spline: t = 0 gives P1 and t = 1 gives P2, with P0 and P3 shaping
        // the tangents.
        return 0.5f * (2.0f*P1 + (-P0 + P2)*t + (2.0f*P0 - 5.0f*P1 + 4.0f*P2 - P3)*t*t + (-P0 + 3.0f*P1- 3.0f*P2 + P3)*t*t*t);
    }

    public void DebugDrawPoints()
    {
        for (int i = 0; i < _pathPoints.Count - 1; i++)
        {
            Color color = Color.magenta;
            // The edge leaving a marker, which UpdateLocalVertices leaves out, is drawn blue and
            // every other edge magenta.
            if (IsPointSegmentEnd(i+1))
            {
                color = Color.blue;
            }
            Debug.DrawLine(_pathPoints[i], _pathPoints[i+1], color);
        }
    }
}
