/*
 * Builds a textured strip mesh from a growing list of 2D points, one quad per link between
 * neighbouring points, skipping the link after each point recorded as a segment end. The add and
 * remove methods edit the point and break lists and call SetupSlices. UpdateLocalVertices then
 * rebuilds the quads in local space from _minIndex onward. PopulateRenderLayer copies them through
 * the concatenated matrix into the render layer and moves _minIndex and _maxIndex to the newest
 * point, so later rebuilds and uploads touch only the tail of the strip.
 */
using UnityEngine;

/// <summary>
/// Textured strip drawn as one quad per path step. _pathPoints holds every point; _pathSegments
/// holds the index of each segment's last point, and no quad is emitted from it to the next point,
/// so quad index is point index minus the number of breaks before it.
/// </summary>
public class CPathSprite3 : FSprite {
    /// <summary>
    /// Reserves MaxPoints quads up front, so the facet count stays the same as points are added.
    /// The rects are set to the screen size here and again on every rebuild.
    /// </summary>
    public CPathSprite3(string imageName) {
        _pathPoints = new System.Collections.Generic.List<UnityEngine.Vector2>(MaxPoints);
        _pathSegments = new System.Collections.Generic.List<int>();
        base.Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(imageName), 0);
        _localVertices = new UnityEngine.Vector2[this.MaxPoints * 4];
        _uvVertices = new UnityEngine.Vector2[this.MaxPoints * 4];

        _currentIndex = 0;
        _minIndex = 0;
        _maxIndex = 0;
        _firstPopulate = true;
        _halfPathWidth = _pathWidth / 2.0f;
        _numberOfFacetsNeeded = _localVertices.Length / 4;
        this._isAlphaDirty = true;

        this._textureRect.x = 0.0f;
        this._textureRect.y = 0.0f;
        this._textureRect.width = Futile.screen.width;
        this._textureRect.height = Futile.screen.height;
        _localRect = _textureRect;

        UpdateLocalVertices();
    }

    public override void HandleElementChanged() {
        this.SetupSlices();
    }

    /// <summary>
    /// Every point edit ends here. The dirty flag asks for UpdateLocalVertices on the next redraw,
    /// and the stage is told to redo its facet layout while this sprite is on stage.
    /// </summary>
    public void SetupSlices() {
        this._areLocalVerticesDirty = true;

        if (this._isOnStage)
            this._stage.HandleFacetsChanged();                   
    }

    /// <summary>Updates the _localVertices array and the _uvVertices array</summary>
    public override void UpdateLocalVertices() {
        this._areLocalVerticesDirty = false;
        
        Rect uv = base.element.uvRect;
        if (this._localRect != this._textureRect) {
            UnityEngine.Debug.LogWarning("_localRect: " + _localRect + " _textureRect: " + _textureRect);
        }

        this._textureRect.x = 0.0f;
        this._textureRect.y = 0.0f;
        this._textureRect.width = Futile.screen.width;
        this._textureRect.height = Futile.screen.height;
        _localRect = _textureRect;
        float uvMinX = uv.xMin;
        float uvMinY = uv.yMin;
        float uvMaxY = uv.yMax;

        float l2 = 0.0f; 
        float l3 = 0.0f; 

        Vector2 _p = Vector2.zero;
        Vector2 _c = Vector2.zero;
        Vector2 _f = Vector2.zero;

        Vector2 v3 = Vector2.zero;

        // get the first point on the line start index
        int startpoint = System.Math.Max(_minIndex, 0);
        int endpoint = 0;

        // startLine becomes the number of breaks below startpoint, which relies on _pathSegments
        // being ascending. If startpoint is itself a break, the rebuild begins one point later,
        // because no quad starts at a segment's last point. Example: breaks {3, 8} with _minIndex
        // 5 give startLine 1 and startpoint 5, while _minIndex 3 gives startLine 1 and startpoint
        // 4.
        int startLine = 0;
        for (int l = 0; l < _pathSegments.Count; ++l) {
            if (_pathSegments[l] == startpoint) {
                startLine = l + 1; startpoint++;
                break;
            } else {
                if (this._pathSegments[l] < startpoint)
                    startLine = l + 1;
                else
                    break;
            }
        }

        bool firstPoint = true;
        bool endSegment = false;
        bool doEnd = false;
        // There is one pass per segment, with l as the segment index; the last pass, where l
        // equals the break count, covers the points after the final break. A quad is emitted only
        // for a link p to p+1 with both points in the segment.
        for (int l = startLine; l <= this._pathSegments.Count; ++l) {
            // get the start and end ranges  
            if (l == this._pathSegments.Count)
                endpoint = _pathPoints.Count;
            else
                endpoint = this._pathSegments[l] + 1;

            for (int p = startpoint; p < endpoint - 1; ++p) {

                if (!(p + 1 < endpoint))  UnityEngine.Debug.LogError("p is bigger than pointEnd: " + p + " pointEnd: " + endpoint);

                // gettig the width and the vertices (tops..)

                if (p + 2 < endpoint)
                    v3 = this._pathPoints[p + 2] - this._pathPoints[p];
                else
                    v3 = this._pathPoints[p + 1] - this._pathPoints[p];
                v3.Normalize();

                // The far edge at p+1 is perpendicular to the chord p to p+2 when p+2 is in the
                // same segment, which mitres the joint with the next quad. Otherwise it is
                // perpendicular to this link alone. _f is that direction turned a quarter turn
                // counterclockwise at half width: (1,0) with width 15 gives (0, 7.5).
                _f.Set(-v3.y * _halfPathWidth, v3.x * _halfPathWidth);
                // The quad index is the point index minus the segment index, since each earlier
                // segment has one undrawn link. With one break at 3, the link 4 to 5 lands in quad
                // 3, at vertices 12 to 15.
                int indexVertex = (p - l) * 4;

                this._localVertices[indexVertex + 2].Set(_pathPoints[p + 1].x + _f.x, _pathPoints[p + 1].y + _f.y);
                this._localVertices[indexVertex + 3].Set(_pathPoints[p + 1].x - _f.x, _pathPoints[p + 1].y - _f.y);

                // getting bottom points vertices
                if (p == 0 || (l > 0 && this._pathSegments[l - 1] == p - 1)) {
                    // At the start of the path or of a segment there is no earlier quad, so the
                    // near edge follows this link alone. A first rebuilt quad in mid-segment uses
                    // the chord p-1 to p+1, which is the mitre its predecessor's far edge needs;
                    // doEnd writes that edge back to the predecessor.
                    _p = this._pathPoints[p + 1] - this._pathPoints[p];
                } else if (firstPoint) {
                    _p = _pathPoints[p + 1] - this._pathPoints[p - 1];
                    doEnd = true;
                } else {
                    endSegment = true;
                }

                if (endSegment) {
                    // Later quads copy the previous quad's far edge, vertex 2 to vertex 1 and
                    // vertex 3 to vertex 0, so neighbouring quads share vertices exactly and no
                    // gap opens.
                    this._localVertices[indexVertex + 1] = this._localVertices[indexVertex - 2];
                    this._localVertices[indexVertex] = this._localVertices[indexVertex - 1];
                } else {
                    _p.Normalize();
                    _c.Set(-_p.y * _halfPathWidth, _p.x * _halfPathWidth);
                    this._localVertices[indexVertex].Set(this._pathPoints[p].x - _c.x, this._pathPoints[p].y - _c.y);
                    this._localVertices[indexVertex + 1].Set(this._pathPoints[p].x + _c.x, this._pathPoints[p].y + _c.y);

                }

                // The previous quad was built as a segment tail, with an unmitred far edge. Its
                // far edge and far U values are now redone from the shared edge. Lowering
                // _minIndex pulls PopulateRenderLayer's upload range back toward that quad.
                if (doEnd) {
                    this._localVertices[indexVertex - 1] = this._localVertices[indexVertex];
                    this._localVertices[indexVertex - 2] = _localVertices[indexVertex + 1];

                    float l5y = (_localVertices[indexVertex] - this._localVertices[indexVertex - 4]).magnitude; // (round !!)
                    float textureUnitx2 = uv.width * l5y / this.element.sourceRect.width;
                    this._uvVertices[indexVertex - 1].Set(this._uvVertices[indexVertex - 4].x + textureUnitx2, uvMinY);

                    float l6y = (_localVertices[indexVertex + 1] - this._localVertices[indexVertex - 3]).magnitude; // (round !!)
                    float textureUnitx1 = uv.width * l6y / this.element.sourceRect.width;
                    this._uvVertices[indexVertex - 2].Set(this._uvVertices[indexVertex - 3].x + textureUnitx1, uvMaxY);

                    _minIndex--;
                }

                // make RealTexture corrddinates
                float l0y = (_localVertices[indexVertex + 1] - this._localVertices[indexVertex + 2]).magnitude; // (round !!)
                float l1y = (_localVertices[indexVertex] - this._localVertices[indexVertex + 3]).magnitude; // (round !!)
                float textureUnit0 = uv.width * l0y / this.element.sourceRect.width;
                float textureUnit1 = uv.width * l1y / this.element.sourceRect.width;

                // 0----3
                //  \/ |
                //  /\ |
                // 1----2


                if (p == 0 || (l > 0 && _pathSegments[l - 1] == p - 1)) {
                    // At a path or segment start the near U is uv.xMin and the running totals
                    // restart at zero. Elsewhere the near edge copies the previous far U values,
                    // so the texture continues across the joint.
                    this._uvVertices[indexVertex].Set(uvMinX, uvMinY);
                    this._uvVertices[indexVertex + 1].Set(uvMinX, uvMaxY);
                    l2 = 0.0f;
                    l3 = 0.0f;
                } else {
                    this._uvVertices[indexVertex] = this._uvVertices[indexVertex - 1];
                    this._uvVertices[indexVertex + 1] = this._uvVertices[indexVertex - 2];

                    l2 = this._uvVertices[indexVertex + 1].x;
                    l3 = this._uvVertices[indexVertex].x;

                }
                this._uvVertices[indexVertex + 2].Set(l2 + textureUnit0, uvMaxY);
                this._uvVertices[indexVertex + 3].Set(l3 + textureUnit1, uvMinY);



                doEnd = false;
                doEnd = false;
                endSegment = false;
                indexVertex += 4;
                firstPoint = false;
            }
            startpoint = endpoint;
        }
        // Both the Remove methods and doEnd lower _minIndex, so it is clamped here.
        _minIndex = System.Math.Max(_minIndex, 0);
        _isMeshDirty = true;
    }
    
    public override void PopulateRenderLayer () { 
        if (this._isOnStage && this._firstFacetIndex != -1) { 

            _isMeshDirty = false;

            Vector3[] verticesArray = this._renderLayer.vertices; 
            Vector2[] uvArray = this._renderLayer.uvs;
            Color[] colorArray = this._renderLayer.colors; 

            // override all with alpha if reading point into the same point
            if (_currentIndex == (_maxIndex + 1) && _currentIndex == (_minIndex + 1)) {
                for (int po = 0; po < _currentIndex; ++po) {
                    int e = (this._firstFacetIndex + po) * 4;
                    int e1 = e + 1;
                    int e2 = e + 2;
                    int e3 = e + 3;
                    colorArray[e] = this._alphaColor;
                    colorArray[e1] = this._alphaColor;
                    colorArray[e2] = this._alphaColor;
                    colorArray[e3] = this._alphaColor;
                }
            }

            // The first upload zeroes every reserved slot, so quads past the path collapse to the
            // origin.
            if (_firstPopulate) {
                for (int po = 0; po < MaxPoints; ++po) {
                    int e = (this._firstFacetIndex + po) * 4;

                    verticesArray[e] = Vector3.zero;
                    verticesArray[e + 1] = Vector3.zero;
                    verticesArray[e + 2] = Vector3.zero;
                    verticesArray[e + 3] = Vector3.zero;

                    uvArray[e] = Vector2.zero;
                    uvArray[e + 1] = Vector2.zero;
                    uvArray[e + 2] = Vector2.zero;
                    uvArray[e + 3] = Vector2.zero;
                }
                _firstPopulate = false;
            }

            // edit from_to inface
            int maxChange = System.Math.Max(this._currentIndex, this._maxIndex + 1);

            if (_minIndex < 0) Debug.Log("Error!");
            for (int l = System.Math.Max(_minIndex - _pathSegments.Count, 0); l < maxChange; ++l) {
                int pathIndex = l * 4;
                int facet = (this._firstFacetIndex + l) * 4;
                int facet1 = facet + 1;
                int facet2 = facet + 2;
                int facet3 = facet + 3;
                
                this._concatenatedMatrix.ApplyVector3FromLocalVector2(ref verticesArray[facet], this._localVertices[pathIndex], 0.0f);
                this._concatenatedMatrix.ApplyVector3FromLocalVector2(ref verticesArray[facet1], this._localVertices[pathIndex + 1], 0.0f); 
                this._concatenatedMatrix.ApplyVector3FromLocalVector2(ref verticesArray[facet2], this._localVertices[pathIndex + 2], 0.0f); 
                this._concatenatedMatrix.ApplyVector3FromLocalVector2(ref verticesArray[facet3], this._localVertices[pathIndex + 3], 0.0f); 


                uvArray[facet] = this._uvVertices[pathIndex];
                uvArray[facet1] = this._uvVertices[pathIndex + 1];
                uvArray[facet2] = this._uvVertices[pathIndex + 2];
                uvArray[facet3] = this._uvVertices[pathIndex + 3];
                colorArray[facet] = this._alphaColor;
                colorArray[facet1] = this._alphaColor;
                colorArray[facet2] = this._alphaColor;
                colorArray[facet3] = this._alphaColor;
            } 

            // Both bounds move to the last point, so the next AddPoint rebuild starts one link
            // back and can re-mitre that joint.
            _minIndex = System.Math.Max(_currentIndex - 1, 0);
            _maxIndex = System.Math.Max(_currentIndex - 1, 0);

            this._renderLayer.HandleVertsChange(); 
        }
    }

    /// <summary>
    /// A full path drops the point without notice. The distance checks only log: a gap over 5.1
    /// from the last point (unless that point is a break) or a step under 0.1. _minIndex is left
    /// where the last upload put it.
    /// </summary>
    public void AddPoint(Vector2 point) {
        if (GetPointCount() == this.MaxPoints) {
            return;
        }

        if (GetPointCount() > 0) {
            // Check if it to far away
            if ((point - GetLastPoint()).magnitude > 5.0f + 0.1f) {
                if (_pathSegments.Count == 0 || _pathSegments[_pathSegments.Count - 1] != GetPointCount() - 1)
                {
                    Debug.Log("Point to far away: " + point + " lastPoint: " + GetLastPoint());
                    Debug.Log(_pathSegments.Count + " - " + GetPointCount() + " - " + (_pathSegments.Count > 0 ? _pathSegments[_pathSegments.Count - 1] : -1));
                }
            }
        }
        if (GetPointCount() > 0) {
            
            if ((point - GetLastPoint()).magnitude < 0.1f) {
                Debug.Log("Point to close: " + point);
            }
        }
        _pathPoints.Add(point);

        _currentIndex++;

        SetupSlices();
    }

    /// <summary>
    /// Records the new point as its segment's last, so no quad joins it to the point after it.
    /// </summary>
    public void AddSegmentEnd(Vector2 point) {
        // The break is taken before AddPoint so that it equals the index the new point receives.
        _pathSegments.Add(_pathPoints.Count);
        AddPoint(point);
    }

    public int GetPointCount()
    {
        return _currentIndex;
    }

    public Vector2 GetFirstPoint()
    {
        return _pathPoints[0];
    }
    public Vector2 GetLastPoint()
    {
        return _pathPoints[_currentIndex - 1];
    }

    public Vector2 GetIndexPoint(int index) {
        return _pathPoints[index];
    } 
    // return if is the index and index + deltaIndex are the last list indexs 
    public bool GetSegmentEnd(int deltaIndex = 0)
    {
        // With deltaIndex 0 this asks whether the last point is a break. With deltaIndex 1, called
        // just after removing the last point, it asks whether the removed point was a break, so
        // its entry can be dropped too.
        return _pathSegments.Count > 0 && _pathSegments[_pathSegments.Count - 1]  == _pathPoints.Count - 1 + deltaIndex;
    } 


    public bool IsPointSegmentEnd(int pointIndex)
    {
        // Returns true when pointIndex - 1 is a break, meaning no quad joins it to pointIndex.
        // Callers pass the later point of a link to skip links across breaks.
        for (int a = 0; a < _pathSegments.Count; ++a)
        {
            if (_pathSegments[a] == pointIndex -1)
            {
                return true;
            }
        }
        return false;
    }


	public int GetSegmentPointCount()
    {
        // Example: 10 points with the last break at 6 give 4, for points 6 to 9. With no breaks
        // the result is the whole count.
        if (_pathSegments.Count == 0)
            return _pathPoints.Count;
        else
            return _pathPoints.Count - _pathSegments[_pathSegments.Count - 1];
    }

    //				P2
    //
    //                  x
    //
    //              x
    //          x
    //      P1    
    public void RemovePointSegmentLast()
    {
        // The loop count is fixed before the loop runs, and the first point of the path is never
        // removed. With 10 points and a break at 6, this removes points 9 to 6 and drops the break
        // with point 6. SetupSlices runs once, after the loop.
        for (int a = GetSegmentPointCount(); a > 0; --a )
        {
            if (_pathPoints.Count > 1) {
                // remove last point and set this point too 0

                _pathPoints.RemoveAt(_pathPoints.Count - 1);
                if (GetSegmentEnd(1)) _pathSegments.RemoveAt(_pathSegments.Count - 1);
                // The quad slot for the removed point is zeroed, so stale geometry is not uploaded
                // again.
                int index = ((_currentIndex - 1) - _pathSegments.Count) * 4;

                _localVertices[index] = Vector2.zero;
                _localVertices[index + 1] = Vector2.zero;
                _localVertices[index + 2] = Vector2.zero;
                _localVertices[index + 3] = Vector2.zero;

                _uvVertices[index] = Vector2.zero;
                _uvVertices[index + 1] = Vector2.zero;
                _uvVertices[index + 2] = Vector2.zero;
                _uvVertices[index + 3] = Vector2.zero;

                _currentIndex--;
                _minIndex--;
            }
        }
                SetupSlices();
    }
    public void RemovePointLast() { 
        if (_pathPoints.Count > 0) {
            _pathPoints.RemoveAt(_pathPoints.Count - 1);
            if (GetSegmentEnd(1)) _pathSegments.RemoveAt(_pathSegments.Count - 1);
            int index = ((_currentIndex - 1) - _pathSegments.Count) * 4;

            _localVertices[index] = Vector2.zero;
            _localVertices[index + 1] = Vector2.zero;
            _localVertices[index + 2] = Vector2.zero;
            _localVertices[index + 3] = Vector2.zero;

            _uvVertices[index] = Vector2.zero;
            _uvVertices[index + 1] = Vector2.zero;
            _uvVertices[index + 2] = Vector2.zero;
            _uvVertices[index + 3] = Vector2.zero;

            _currentIndex--;
            _minIndex--;

            SetupSlices();
        }
    }

    /// <summary>
    /// The zeroing loop is bounded by _currentIndex, so it has to run before that index is reset.
    /// Render-layer positions are cleared only when facets are assigned.
    /// </summary>
    public void RemoveAllPoints() {
        _pathPoints.Clear();
        _pathSegments.Clear();

        Vector3[] renderVertices = this._renderLayer.vertices;
        for (int i = 0; i < (_currentIndex - 1) * 4; ++i) {
            this._localVertices[i].x = 0.0f;
            this._localVertices[i].y = 0.0f;
            this._localVertices[i + 1].x = 0.0f;
            this._localVertices[i + 1].y = 0.0f;
            this._localVertices[i + 2].x = 0.0f;
            this._localVertices[i + 2].y = 0.0f;
            this._localVertices[i + 3].x = 0.0f;
            this._localVertices[i + 3].y = 0.0f;

            this._uvVertices[i].x = 0.0f;
            this._uvVertices[i].y = 0.0f;
            this._uvVertices[i + 1].x = 0.0f;
            this._uvVertices[i + 1].y = 0.0f;
            this._uvVertices[i + 2].x = 0.0f;
            this._uvVertices[i + 2].y = 0.0f;
            this._uvVertices[i + 3].x = 0.0f;
            this._uvVertices[i + 3].y = 0.0f;
            if (this._firstFacetIndex != -1) {
                int e = (this._firstFacetIndex + i / 4) * 4;
                renderVertices[e].x = 0.0f;
                renderVertices[e].y = 0.0f;
                renderVertices[e].z = 0.0f;


                renderVertices[e + 1].x = 0.0f;
                renderVertices[e + 1].y = 0.0f;
                renderVertices[e + 1].z = 0.0f;

                renderVertices[e + 2].x = 0.0f;
                renderVertices[e + 2].y = 0.0f;
                renderVertices[e + 2].z = 0.0f;

                renderVertices[e + 3].x = 0.0f;
                renderVertices[e + 3].y = 0.0f;
                renderVertices[e + 3].z = 0.0f;
            }

        }
        _currentIndex = 0;
        _minIndex = 0;
        _maxIndex = 0;
        this._isAlphaDirty = true;
        SetupSlices();
    }

    public System.Collections.Generic.List<Vector2> GetPointList() {

        // The caller gets the live list. Edits made through it change neither _currentIndex nor
        // the breaks, and they schedule no rebuild.
        return _pathPoints;
    }
    public float PathWidth {
        get { return _pathWidth; }
        // Existing quads keep their old width until they are rebuilt.
        set { 
            _pathWidth = value;
            _halfPathWidth = _pathWidth / 2.0f;
        }
    }

    public void DebugDrawPoints()
    {
        for (int a = 0; a < _pathPoints.Count - 1; ++a)
        {
            Color c = Color.magenta;
            if (IsPointSegmentEnd(a+1))
                c = Color.blue;
            Debug.DrawLine(_pathPoints[a], 
                _pathPoints[a + 1], c);


        }

        for (int a = 1; a < _pathPoints.Count; ++a)
        {
            Debug.DrawLine(_pathPoints[a-1],
				_pathPoints[a], Color.red);

			Vector2 v3 = _pathPoints[a] - _pathPoints[a-1];
            Vector2 v2 = new Vector2(-v3.y, v3.x);
            Debug.DrawLine(_pathPoints[a-1], _pathPoints[a-1] + v2, Color.blue);
        }
    }

    readonly int MaxPoints = 2400;

    private float _halfPathWidth;

    private float _pathWidth = 15.0f;
    private Vector2[] _uvVertices;

    private readonly System.Collections.Generic.List<Vector2> _pathPoints;
    /// <summary>
    /// These are segment-end point indices in ascending order: AddSegmentEnd only appends the
    /// current count, and removals drop only the last entry.
    /// </summary>
    private System.Collections.Generic.List<int> _pathSegments;
    private int _currentIndex;
    /// <summary>
    /// Both bounds are reset to the last point after each upload. The upload always reaches at
    /// least quad _maxIndex.
    /// </summary>
    private int _minIndex;
    private int _maxIndex;
    private bool _firstPopulate;
}
