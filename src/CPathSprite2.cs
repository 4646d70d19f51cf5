/*
 * Draws a multi-stroke quad strip like CPathSprite, but with fixed buffers and incremental
 * updates. The vertex arrays hold 40000 corners, or 10000 quads, and UpdateLocalVertices writes
 * the edge from point k to k+1 into slot k, so gap edges are not written. Each UpdateLocalVertices
 * pass restarts two points before where the previous one stopped (minPoint), reusing the stored
 * corners there. PopulateRenderLayer then uploads the quads between the counts seen at its last
 * upload (minVertex, maxVertex) and the current count.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPathSprite2 : FSprite
{
	private Vector2[] _uvVertices;

	/// <summary>
	/// Quad count, points minus one, set by SetupSlices.
	/// </summary>
	int _numVertices;

	private readonly List<Vector2> _pathPoints;
	private List<int> _pathSegments;

	/// <summary>
	/// Quad counts at the last upload; AddPointAtIndex lowers minVertex so the next upload reaches
	/// back to the insertion.
	/// </summary>
	int minVertex;
	int maxVertex;

	/// <summary>
	/// Point index where the last UpdateLocalVertices pass stopped; the next pass rebuilds from two
	/// points earlier.
	/// </summary>
	int minPoint;

	private float _pathWidth = 15.0f;

	/// <summary>
	/// Set until the first upload, which clears every render vertex in this sprite's facets.
	/// </summary>
	bool justCreated;

	public CPathSprite2(string imageName) 
	{
		// create empty segment to store everything in
		_pathPoints = new List<Vector2>(4000);
		_pathSegments = new List<int>();

		Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(imageName), 0);
		
		// initilize it at maxVertices
		_localVertices = new Vector2[40000];
		_uvVertices = new Vector2[40000];

		_numVertices = 0;

		minVertex = 0;
		maxVertex = 0;

		minPoint = 0;

		justCreated = true;

		// The facet count is fixed here at 10000; SetupSlices leaves it unchanged.
		_numberOfFacetsNeeded = _localVertices.Length / 4;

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
		// Only the count changes; the buffers keep their contents, so old quads stay put until
		// rebuilt or zeroed.
		_numVertices = Mathf.Max(0, _pathPoints.Count-1);
		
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
		
		int j = 0;

		// we only need to generate from two segments before
		// from the end
		int minPointTemp =  Mathf.Min(Mathf.Max(minPoint-2,-1), _pathPoints.Count-1);
		int segmentMin = 0;

		// Finds the last marker at or before the restart point so the pass begins in the range
		// holding it; with no such marker it begins at range 0.
		for (int i = 0; i  < _pathSegments.Count; i++)
		{
			if (_pathSegments[i]  <= minPointTemp)
				segmentMin = i;
			else
				break;
			
		}


		// With no markers, if the last pass stopped at minPoint 6 and an eighth point arrives, the
		// restart point is 4. The pass then steps back to point 4 and writes quads 4, 5 and 6.
		int previousEndIndex = minPointTemp;

		// we need to first triangulate all segments
		for (int i = segmentMin; i <= _pathSegments.Count; i++)
		{
			int acualFirst = previousEndIndex+1;
			if (i < _pathSegments.Count)
			{
				previousEndIndex = _pathSegments[i] + 1;
				if (acualFirst > 0)acualFirst--;
			}
			
			if (i == _pathSegments.Count)
			{
				previousEndIndex = _pathPoints.Count;
				if (acualFirst > 0)acualFirst--;
			}
			
			// Slot index equals the edge's first point index, so a gap edge keeps whatever its
			// slot held.
			pointIndex = Mathf.Max(acualFirst, 0) *4;

			j = acualFirst;
			for (; j < previousEndIndex-1; j++)
			{
				if (j == acualFirst)
				{
					// When resuming mid-strip, the start corners come from the previous quad's
					// stored end corners so the rebuilt quad joins it. The direction comes from
					// the chord between points j-2 and j.
					if (j > 1 && i == segmentMin)
					{
						direction = _pathPoints[j] - _pathPoints[j - 2];
						direction.Normalize();
						currentPoint = _localVertices[pointIndex + 2 - 4];
						previousPoint = _localVertices[pointIndex + 3 - 4];

					}else
					{
						// simple direction and perpendicular vector of an edge
						direction = _pathPoints[j + 1] - _pathPoints[j];
						direction.Normalize ();
						perpendicular.Set (-direction.y * halfWidth, direction.x * halfWidth);
						
						// first edge
						currentPoint.Set (_pathPoints [j].x + perpendicular.x, _pathPoints [j].y + perpendicular.y);
						previousPoint.Set (_pathPoints [j].x - perpendicular.x, _pathPoints [j].y - perpendicular.y);
					}
                    
                }
                
                // next point perpendicular
                if (j >= previousEndIndex - 2)
                {
                    // The last edge of a range reuses the current direction for its end corners.
                    nextPerpendicular.Set(-direction.y * halfWidth, direction.x * halfWidth);
                }
                else
                {
                    nextDirection = _pathPoints[j + 2] - _pathPoints[j];
                    nextDirection.Normalize();
                    // Up to rounding this equals nextDirection, so the corners at point j+1 lie
                    // across the chord from j to j+2.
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
                    // Below 7.2 squared, about 2.7 units, the end corner folds onto the start
                    // corner and the quad becomes a triangle on that side.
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
                // The next quad starts from these end corners, so neighbours share an edge.
                currentPoint = _localVertices[pointIndex + 2];
                previousPoint = _localVertices[pointIndex + 3];

                pointIndex += 4;


            }


        }

        // After the loop j is one past the last edge built, normally the index of the last point.
        minPoint = j;
        _isMeshDirty = true;
    }

    public override void PopulateRenderLayer()
    {
        if (_isOnStage && _firstFacetIndex != -1)
        {
            _isMeshDirty = false;

			Vector3[] vertices = _renderLayer.vertices;
			Vector2[] uvs = _renderLayer.uvs;
			Color[] colors = _renderLayer.colors;

			// if numvertices == max == min
			// just set the alpha
			if (_numVertices == maxVertex && _numVertices == minVertex)
			{
				// Nothing was added or removed, so only colours are rewritten, picking up alpha
				// changes on every quad in use.
				for (int i = 0; i < _numVertices ; i++)
				{					
					int index0 = (_firstFacetIndex + i) * 4;
					int index1 = index0 + 1;
					int index2 = index0 + 2;
					int index3 = index0 + 3;
					
					colors[index0] = _alphaColor;
					colors[index1] = _alphaColor;
					colors[index2] = _alphaColor;
					colors[index3] = _alphaColor;
				}
			}

			int localIndex = 0;

			// The range starts one quad below the lowest count since the last upload and ends at
			// the higher of the old and new counts. Growing from 6 to 7 quads uploads quads 5 and
			// 6. Shrinking from 6 to 5 uploads quads 4 and 5, and quad 5, zeroed by
			// RemovePointLast, collapses to a single point.
			int loopStart = Mathf.Max(Mathf.Min (_numVertices-1,minVertex-1), 0);
			int loopEnd = Mathf.Max(_numVertices,maxVertex);

			if (justCreated)
			{
				// Clears all 40000 render vertices of this sprite once, so unused slots start
				// degenerate.
				for (int i = 0; i < _localVertices.Length ; i++)
				{
					// reset the vertices
					vertices[_firstFacetIndex * 4 + i] = Vector3.zero;
				}
				justCreated = false;
			}
            for (int i = loopStart; i < loopEnd; i++)
            {
                localIndex = i * 4;

				int index0 = (_firstFacetIndex + i) * 4;
				int index1 = index0 + 1;
				int index2 = index0 + 2;
				int index3 = index0 + 3;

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

			// Records the uploaded count; later adds and removals are measured from here.
			minVertex = _numVertices;
			maxVertex = _numVertices;
            _renderLayer.HandleVertsChange();
        }
    }


    public void AddPoint(Vector2 point)
    {
       

        // quick and dirty test
        if (GetPointCount() > 0)
            if ((point - GetLastPoint()).magnitude > 5.1f)
            {
                // Logs a jump over 5.1 units unless the last point is a marker; the point is added
                // regardless.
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
        // Markers at or after the insertion point move up by one so they keep naming the same
        // points.
        for (int i = 0; i < _pathSegments.Count; i++)
            if (_pathSegments[i] >= index) _pathSegments[i]++;
        // Quads from two before the new point on are rebuilt and uploaded again.
        minPoint = Mathf.Min(minPoint, index);
        minVertex = Mathf.Min(minVertex, index - 1);
        SetupSlices();
    }


    public void AddSegmentEnd(Vector2 point)
    {
        // Records the index the point is about to receive; the edge leaving this point becomes a
        // gap.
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
			// Delta 1 checks whether the removed point was the last marker, and drops that marker
			// if so.
			if (GetSegmentEnd(1)) _pathSegments.RemoveAt(_pathSegments.Count - 1);


			// set the last vertices to zero
			if (_numVertices > 0)
			{
				// Zeroes the last quad slot so the next upload, whose range reaches the count from
				// the last upload, collapses it. SetupSlices then resets the decremented count to
				// points minus one.
				_localVertices[(_numVertices - 1)*4] = Vector2.zero;
				_localVertices[(_numVertices - 1)*4 + 1] = Vector2.zero;
				_localVertices[(_numVertices - 1)*4 + 2] = Vector2.zero;
				_localVertices[(_numVertices - 1)*4 + 3] = Vector2.zero;
				
				_uvVertices[(_numVertices - 1)*4] = Vector2.zero;
				_uvVertices[(_numVertices - 1)*4 + 1] = Vector2.zero;
				_uvVertices[(_numVertices - 1)*4 + 2] = Vector2.zero;
				_uvVertices[(_numVertices - 1)*4 + 3] = Vector2.zero;
			}
			
			_numVertices--;

			SetupSlices();
		}
	}

	public void RemoveAllPoints()
	{
		_pathPoints.Clear();
		_pathSegments.Clear();
		
		// hide all components
		Vector3[] vertices = _renderLayer.vertices;

		// Zeroes stored corners and, when facets are assigned, writes the transformed zero corners
		// straight into the render layer.
		for (int i = 0; i < (_numVertices - 1) * 4; i++)
		{
			_localVertices[i] = Vector2.zero;
			_localVertices[i+1] = Vector2.zero;
			_localVertices[i+2] = Vector2.zero;
			_localVertices[i+3] = Vector2.zero;
			
			
			if (_firstFacetIndex != -1)
			{
				int localIndex = i;
				int index0 = (_firstFacetIndex + i/4) * 4;
				int index1 = index0 + 1;
				int index2 = index0 + 2;
				int index3 = index0 + 3;
				
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[index0], _localVertices[localIndex], 0f);
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[index1], _localVertices[localIndex + 1], 0f);
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[index2], _localVertices[localIndex + 2], 0f);
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[index3], _localVertices[localIndex + 3], 0f);
			}
		}
		
		
		// for some reason we need to invalidate this shape
		_isAlphaDirty = true;
		SetupSlices();
	}

    public List<Vector2> GetPointList()
    {
        // Returns the live list; edits made through it skip SetupSlices.
        return _pathPoints;
    }

    public float PathWidth
    {
        get { return _pathWidth; }
        set { _pathWidth = value; }
    }

    public Vector2 CatmullRom(Vector2 P0, Vector2 P1, Vector2 P2, Vector2 P3, float t) 
    {
        // Uniform Catmull-Rom: t = 0 gives P1 and t = 1 gives P2.
        return 0.5f * (2.0f*P1 + (-P0 + P2)*t + (2.0f*P0 - 5.0f*P1 + 4.0f*P2 - P3)*t*t + (-P0 + 3.0f*P1- 3.0f*P2 + P3)*t*t*t);
    }

    public void DebugDrawPoints()
    {
        for (int i = 0; i < _pathPoints.Count - 1; i++)
        {
            Color color = Color.magenta;
            // The edge leaving a marker, which gets no quad, is drawn blue and every other edge
            // magenta.
            if (IsPointSegmentEnd(i+1))
            {
                color = Color.blue;
            }
            Debug.DrawLine(_pathPoints[i], _pathPoints[i+1], color);
        }
    }
}
