/*
 * Turns single-touch drags into a path on a CPathSprite3 child and applies level rules through
 * CPointPathHelper, the level's portals and its bars. Touch handlers offset the finger position,
 * smooth it while it moves, and pass it to AddPoint. AddPoint starts the path, continues it after
 * a break, cuts back a loop, drops a crossing point, or fills the gap in 5-unit steps. Path
 * changes set _resetPass, and the next PassBars call clears every bar and replays the drawn links
 * through them. Touch and update handlers are registered only while this container is on stage.
 */
using UnityEngine;

public class CPointPath : FContainer, FSingleTouchableInterface {
    private enum pathFocusTypes {
        None,
        Start,
        End
    };

    public bool Enabled = true;

    public CPointPath(string spriteElementName, CLevel level) {
        _level = level;
        _pathSprite = new CPathSprite3(spriteElementName);
        _pathSprite.PathWidth = 15.0f;
        AddChild(_pathSprite);


        _spriteMarkStart = new FSprite("imgStartPoint");
        _spriteMarkStart.isVisible = false;
        _spriteMarkStart.x = 100.0f;
        _spriteMarkStart.y = 100.0f;
        _spriteMarkStart.color = Color.white;
        AddChild(_spriteMarkStart);

        _minBrushSize = Mathf.Min(25, 25);

        _pathState = 0;
        _portalLastActive = null;
        _pathPointStartTime = 0.0f;
        _pathBlock = false;
    }

    public bool GameStartet { get; set; }

    /// <summary>
    /// The first point must avoid portals and bars. After a break, the next point must land in an
    /// inactive portal, which becomes the only active one. Otherwise the local flag error starts
    /// true and each rule below may clear it; only a point still flagged reaches PointsInLine,
    /// which adds the points. Outside the first two cases the result is true because _pathFocus is
    /// End.
    /// </summary>
    public bool AddPoint(Vector2 pos) {
        // MARK PATH START POINT
        if (_pathSprite.GetPointCount() == 0) {
            if (CPointPathHelper.InRoomPortal(pos, _level.Portals, _level) != null || CPointPathHelper.InBar(pos, _level) != null)
                return false;

            _pathSprite.AddPoint(pos);
            _pathFocus = pathFocusTypes.End;
            _spriteMarkStart.x = pos.x;
            _spriteMarkStart.y = pos.y;
            _spriteMarkStart.isVisible = true;

            return true;
        }

        // MARK PATH END POINT
        if (_pathSprite.GetSegmentEnd(0)) {
            if (CPointPathHelper.InBar(pos, _level) != null)
                return false;

            CPortal p = CPointPathHelper.InRoomPortal(pos, _level.Portals, _level);
            // A point outside every portal is rejected, and so is a point in the already active
            // portal.
            if (p == null || p.Active)
                return false;

            _level.Portals.SetPortalsActive(false);
            p.Active = true;

            _pathSprite.AddPoint(pos);
            _pathFocus = pathFocusTypes.End;

            return true;
        }

        bool error = false;

        int lastCount = 0;

        int errorIndexStart = 0;
        int errorIndexEnd = 0;

        error = _pathFocus != pathFocusTypes.None;

        // PATH IS NEAR PATH
        if (error && _pathFocus == pathFocusTypes.End) {
            // cut path is new point is near the path

            int lookBackPointCount = 5;
            // The scan goes back from five points before the end toward index 1 and stops after 35
            // misses in a row; a hit resets the miss count. A hit means pos is within 62.5 of the
            // older point and closer to it than to the last point, and the path is cut back to and
            // including that point. Example: 30 points with a hit at index 20 lose points 29 to
            // 20, leaving 20.
            int lookBackMax = _pathSprite.GetPointCount() - lookBackPointCount;
            int lookAfterPoints = 0;

            int countBackPoint = lookBackMax;


            Vector2 pointBlock = Vector2.zero;
            while (countBackPoint > 0 && lookAfterPoints < 35) {


                Vector2 p2 = _pathSprite.GetLastPoint();
                Vector2 p3 = _pathSprite.GetIndexPoint(countBackPoint);

                if (PointNearsFocusOnLine(p2, p3, pos, _minBrushSize * 2.5f) == pathFocusTypes.Start) {
                    for (int p = _pathSprite.GetPointCount() - 1; p >= countBackPoint ; --p) {

                        pointBlock = _pathSprite.GetLastPoint();
                        _pathSprite.RemovePointLast();
                    }
                    lookAfterPoints = 0;
                    error = false;
                    _resetPass = true;
                } else {
                    lookAfterPoints++;
                }

                countBackPoint--;
            }
            if (!error) {

                // If the cut point lay in a portal, that portal becomes the only active one. If
                // the path now ends at a break, all portals go back on, this one goes off, and
                // _pathDisabled blocks moves until the next touch begins.
                CPortal p = CPointPathHelper.InRoomPortal(pointBlock, _level.Portals, _level);
                if (p != null) {
                    _level.Portals.SetPortalsActive(false);
                    p.Active = true;


                    if (_pathSprite.GetSegmentEnd(0)) {
                        _level.Portals.SetPortalsActive(true);
                        p.Active = false;
                        _pathDisabled = true; 
                    }
                }
            }
        }


        // FORBIDDEN IS PATHCROSS BAR...
        if (error && _pathSprite.GetPointCount() >= 20 && !_pathOverwrite) {

            // new point is not to far away
            if (_pathFocus == pathFocusTypes.End)
                if (IsPointInDistanceFromListIndex(pos, _pathSprite, 0, Mathf.Max(_pathSprite.GetPointCount() - 20, 0), _minBrushSize * 0.5f))                     
                    error = false;

            // With at least 20 points, a point is dropped if it lies within 12.5 of any point
            // older than the last 20. It is also dropped if it is more than 25 from the last point
            // and the link to it crosses an older drawn link. Example: with 30 points, points 0 to
            // 9 are checked for nearness and links up to point 11 for crossing.
            if (error) {
                int startIndex = 0;
                int endIndex = Mathf.Max(_pathSprite.GetPointCount() - 20, 0);
                Vector2 point = _pathSprite.GetLastPoint();

                if ((pos - point).SqrMagnitude() > (_minBrushSize * _minBrushSize) * 1f * 1f &&

                    IsLineCrossed(point, pos, _pathSprite, startIndex, endIndex)) {

                   error = false;
                }
            }

            // After a dropped point, any point more than 40 from the last point is dropped as
            // well. _pathBlock keeps this verdict for the next call.
            if (_pathBlock) 
                if ((pos - _pathSprite.GetLastPoint()).SqrMagnitude() > (40 * 40))
                    error = false; 

            _pathBlock = !error;
        }


        // attach points to path corrdinates to pos at bars and coners in a safe range
        if (error && _pathFocus == pathFocusTypes.End) {
            // Fills toward pos and stops at a newly entered portal. Any points added set
            // _resetPass so the bars are checked again.
            lastCount = _pathSprite.GetPointCount();
            PointsInLine(_pathSprite, _pathFocus, pos, 5.0f);

            if (lastCount != _pathSprite.GetPointCount()) {
                errorIndexStart = Mathf.Max(_pathSprite.GetPointCount() - 1, 0);
                errorIndexEnd = Mathf.Max(lastCount - 1, 0);
                _resetPass = true;
            }

            _lastPassedPoint.Set(_pathSprite.GetLastPoint().x, _pathSprite.GetLastPoint().y);
        }

        return _pathFocus != pathFocusTypes.None || error ;
    } // end function add point

    /// <summary>
    /// Runs only after a path change. Every container child must be a CBar or the cast throws. Each
    /// bar's status is cleared, then every drawn link is fed, earlier point first, to each bar's
    /// Pass; links across a break are skipped. The return value tells whether a replay ran.
    /// </summary>
    public bool PassBars(FContainer holderBars) {
        bool markNotOK = _resetPass;
        if (_resetPass) {
            Vector2 posEnd = Vector2.zero;
            Vector2 posStart = Vector2.zero;
            int indexStart = 0;
            int indexMax = _pathSprite.GetPointCount() - 1;

            if (_vecBars == null || _vecBars.Length != holderBars.GetChildCount()) { 
                _vecBars = new CBar[holderBars.GetChildCount()];
            }
            for (int a = 0; a < holderBars.GetChildCount(); ++a) {
                CBar b = (CBar) holderBars.GetChildAt(a); 
                _vecBars[a] = b; 
                if (_resetPass)
                    b.ClearStatus();
            }
            if (_resetPass) {
                indexStart = 0;
                indexMax = _pathSprite.GetPointCount() - 1;
            }

            if (_resetPass) {
                _resetPass = false;
            }

            CBar bar;
            int barCount = _vecBars.Length;
            for (int a = indexStart; a <= indexMax; ++a) {
                if (a == indexStart) {
                    posEnd = _pathSprite.GetIndexPoint(a);
                } else if (a > indexStart) {
                    posStart = _pathSprite.GetIndexPoint(a);
                    if (a > 0 && !_pathSprite.IsPointSegmentEnd(a)) { // forbbiden start index point 
                        for (int b = 0; b < barCount; ++b) {
                            bar = _vecBars[b];
                            bar.Pass(posEnd, posStart);
                        }
                    }
                    posEnd = posStart;
                }
            }
        }
        return markNotOK;
    }

    /// <summary>
    /// After a reset, the next PassBars clears every bar's status but passes no links. _pathFocus
    /// keeps its value.
    /// </summary>
    public void Reset() {
        ClearPathError();
        _resetPass = true;
        _pathSprite.RemoveAllPoints();
        _spriteMarkStart.isVisible = false;
        _pathState = 0;
        _portalLastActive = null;
        _pathPointStartTime = 0.0f;
        _pathBlock = false;

    }

    static private bool IsPointInDistanceFromListIndex(Vector2 fromPoint, CPathSprite3 pathSprite, int startIndex, int endIndex, float distMagnitude) {
        float distSquare = distMagnitude * distMagnitude;

        for (int a = startIndex; a < endIndex; ++a) {
            Vector2 point = pathSprite.GetIndexPoint(a);

            if ((point.x - fromPoint.x) * (point.x - fromPoint.x) + (point.y - fromPoint.y) * (point.y - fromPoint.y) < distSquare)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Intersects the infinite lines with the determinant form, then requires the point to lie
    /// inside both segments' bounding boxes. Parallel or collinear segments give d == 0 and count
    /// as not crossing. Example: (0,0)-(2,2) and (0,2)-(2,0) give d = -8 and the point (1,1), so
    /// the result is true.
    /// </summary>
    static public bool Intersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4) {
        // Solve for t1 and t2
        float x1 = p1.x, x2 = p2.x, x3 = p3.x, x4 = p4.x;
        float y1 = p1.y, y2 = p2.y, y3 = p3.y, y4 = p4.y;

        float d = ((x1 - x2) * (y3 - y4)) - ((y1 - y2) * (x3 - x4));
        // If d is zero, there is no intersection
        if (d == 0) return false;

        // Get the x and y
        float pre = (x1 * y2 - y1 * x2), post = (x3 * y4 - y3 * x4);
        float x = (pre * (x3 - x4) - (x1 - x2) * post) / d;
        float y = (pre * (y3 - y4) - (y1 - y2) * post) / d;

        // Check if the x and y coordinates are within both lines
        if (x < Mathf.Min(x1, x2) || x > Mathf.Max(x1, x2) ||
            x < Mathf.Min(x3, x4) || x > Mathf.Max(x3, x4)) return false;
        if (y < Mathf.Min(y1, y2) || y > Mathf.Max(y1, y2) ||
            y < Mathf.Min(y3, y4) || y > Mathf.Max(y3, y4)) return false;


        return true;
    }

    /// <summary>
    /// Pairs each stored point after startIndex, up to endIndex + 1, with the point before it, and
    /// returns true on the first link that P1-P2 crosses. Links into a point after a break are
    /// skipped.
    /// </summary>
    static private bool IsLineCrossed(Vector2 P1, Vector2 P2, CPathSprite3 pathSprite, int startIndex, int endIndex) {
        Vector2 posEnd = Vector2.zero;
        Vector2 posStart = Vector2.zero;

        for (int a = 0; a < pathSprite.GetPointCount() && a <= endIndex + 1; ++a) {
            if (a == startIndex) {
                posEnd = pathSprite.GetIndexPoint(a);
            }

            if (a > startIndex) { // forbbiden start index point 
                posStart = pathSprite.GetIndexPoint(a);
                if (!pathSprite.IsPointSegmentEnd(a) && Intersection(P1, P2, posEnd, posStart)) {
                    return true;
                }
                posEnd = posStart;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds points at multiples of minDistPoints strictly short of the full distance, so toPoint
    /// itself is never added: from (0,0) to (12,0) with step 5 it adds (5,0) and (10,0). Only the
    /// End focus adds points.
    /// </summary>
    private bool PointsInLine(CPathSprite3 pathSprite, pathFocusTypes lineFocus, Vector2 toPoint, float minDistPoints) {
        // line focus type
         
        Vector2 fromPoint;

        if (lineFocus == pathFocusTypes.End)  {
            fromPoint = pathSprite.GetIndexPoint(pathSprite.GetPointCount() - 1);
        } else if (lineFocus == pathFocusTypes.Start) {
            fromPoint = pathSprite.GetIndexPoint(0);
        } else {
            return false;
        }


        bool preActive = _level.Portals.GetPortalsActive();

        Vector2 direction = (toPoint - fromPoint).normalized;
        float minDist = minDistPoints;
        while (minDist < (toPoint - fromPoint).magnitude) {
            if (lineFocus == pathFocusTypes.End) {
                Vector2 point = fromPoint + direction * minDist;

                CPortal portal = CPointPathHelper.InRoomPortal(point, _level.Portals, _level);
                // The first step into an inactive portal ends the fill. That portal becomes the
                // only active one, every other portal gets Effect set, and the step is stored as a
                // segment end, so AddPoint then requires the next point in a portal.
                if (portal != null && !portal.Active) {

                    _level.Portals.SetPortalsActive(false);
                    portal.Active = true;

                    for (int p = 0; p < _level.Portals.GetChildCount(); p++) {
                        CPortal _pcurr = (CPortal) _level.Portals.GetChildAt(p);
                        if (_pcurr != portal)
                            _pcurr.Effect = true;
                    }
                    _pathSprite.AddSegmentEnd(point);
                    return true; // find correct point dist in if p portal 
                } else if (preActive) { 
                    if (portal == null && CPointPathHelper.InBar(point, _level) == null)
                        _level.Portals.SetPortalsActive(false);                        
                }

                pathSprite.AddPoint(point); 
            }
            minDist += minDistPoints;
        }
        return true;
    }

    /// <summary>
    /// Compares squared distances. The result is End when pointEnd is at least as close and within
    /// distMagnitude, Start when pointStart is strictly closer and within it, and None otherwise.
    /// </summary>
    static private pathFocusTypes PointNearsFocusOnLine(Vector2 pointEnd, Vector2 pointStart, Vector2 toPoint, float distMagnitude) {
        float magnitudeEnd = (toPoint - pointEnd).sqrMagnitude;
        float magnitudeStart = (toPoint - pointStart).sqrMagnitude;

        if (magnitudeEnd <= magnitudeStart && magnitudeEnd < distMagnitude * distMagnitude) {
            return pathFocusTypes.End;
        } else if (magnitudeEnd > magnitudeStart && magnitudeStart < distMagnitude * distMagnitude) {
            return pathFocusTypes.Start;
        } else {
            return pathFocusTypes.None;
        }
    }

    public Vector2 LastPassedPoint {
        get { return _pathSprite.GetLastPoint(); }
    }

    private void ClearPathError() {
    }

    public Vector2 GetPointAt(int i)
    {
        return _pathSprite.GetIndexPoint(i);
    }

    public int GetPointCount()
    {
        return _pathSprite.GetPointCount(); 
    }

    public override void HandleAddedToStage()
    {
        Futile.touchManager.AddSingleTouchTarget(this);
        Futile.instance.SignalUpdate += HandleUpdate; 
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        Futile.touchManager.RemoveSingleTouchTarget(this); 

        Futile.instance.SignalUpdate -= HandleUpdate;
        base.HandleRemovedFromStage();
    }

    protected void HandleUpdate() { 
        // STARTDELAY so the player needs an middle..
        if (_pathPointStartTime > 0.0f && Time.time - _pathPointStartTime > 0.15f)
            _pathPointStartTime = 0.0f; 
    }

#region FSingleTouchableInterface implementation

    /// <summary>
    /// An unbroken path can be continued only when the touch begins within 45 of its last point.
    /// _deltaTouchPosition then maps the finger onto that point and shifts every later move by the
    /// same amount. On an empty path or after a break, the raw position is used.
    /// </summary>
    public bool HandleSingleTouchBegan (FTouch touch)
    {
        if (!GameStartet)
            return false;


        _oldTouchPosition = touch.position; 


        _deltaTouchPosition = Vector2.zero;
        _pathDisabled = false;

        // -_- PATH
        // start path after every path start needs break
        if (_pathSprite.GetPointCount() == 0) {
            _pathPointStartTime = 0.0f;
        }

        if (Enabled) {
            Vector2 point = touch.position;
            if (_pathSprite.GetPointCount() > 0 && !_pathSprite.GetSegmentEnd(0)) {
                _deltaTouchPosition = _pathSprite.GetLastPoint() - touch.position; 
                point = touch.position + _deltaTouchPosition;

                if ((_pathSprite.GetLastPoint() - touch.position).sqrMagnitude > (45 * 45))
                    return false;
            }

            _pathBlock = false;


            return AddPoint(point);
        }
        return false;
    }

    public void HandleSingleTouchMoved (FTouch touch)
    {
        if (_pathPointStartTime > 0.0f)
            return;


        // Averages with the previous smoothed position: a stored (0,0) and a touch at (10,0) give
        // (5,0). The smoothed value, not the raw touch, is what gets stored.
        _touchPosition = touch.position * 0.5f + _oldTouchPosition * 0.5f;
        if (Enabled && !_pathDisabled)
            AddPoint(_touchPosition + _deltaTouchPosition);

        _oldTouchPosition = _touchPosition;  
    }

    public void HandleSingleTouchEnded (FTouch touch)
    {
        _oldTouchPosition.Set(0.0f, 0.0f);
        ClearPathError();
    }

    public void HandleSingleTouchCanceled (FTouch touch)
    {
        _oldTouchPosition.Set(0.0f, 0.0f); 
        ClearPathError();
    }
#endregion

    /// <summary>
    /// Set to 25. It scales AddPoint's thresholds: 62.5 for cutting back, 12.5 for nearness to old
    /// points and 25 for the crossing check.
    /// </summary>
    private readonly float _minBrushSize;
    private Vector2 _oldTouchPosition;
    private Vector2 _touchPosition;

    private bool _resetPass;

    readonly private bool _pathOverwrite = false;

    private CBar[] _vecBars;

    private FSprite _spriteMarkStart;
    private CPathSprite3 _pathSprite;

    private Vector2 _deltaTouchPosition;
    private bool _pathDisabled;
    private readonly CLevel _level;

    private int _pathState;
    private CPortal _portalLastActive;
    private float _pathPointStartTime;

    private bool _pathBlock;

    private pathFocusTypes _pathFocus;
    private Vector2 _lastPassedPoint;
}
