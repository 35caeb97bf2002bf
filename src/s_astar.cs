using UnityEngine;

public class s_astar : MonoBehaviour {
	
    // Use this for initialization
	void Start () 
    {
      
	}
	
    // Update is called once per frame
	void Update () 
    {
	   
	}

    /// <summary>
    /// Roads can be stored in either direction, so the neighbour is whichever end is not _cur.
    /// </summary>
    Intersection[] GetNodes(Intersection _cur)
    {
        // gets all of the nodes connected to another node

        Intersection[] nodes = new Intersection[_cur.mConnection.Length];

        for (int i = 0; i < _cur.mConnection.Length; i++)
        {
            if (_cur.mConnection[i].mStart == _cur)
            { nodes[i] = _cur.mConnection[i].mEnd; }

            else
            { nodes[i] = _cur.mConnection[i].mStart; }
        }

        return nodes;
    }

    Road GetRoadBetween(Intersection _point1, Intersection _point2)
    {
        // gets the road between two intersection

        for (int i = 0; i < _point1.mConnection.Length; i++)
        {
            // Matches a road that joins the two points in either direction.
            if (_point1.mConnection[i].mStart == _point1 || _point1.mConnection[i].mStart == _point2)
            {
                if (_point1.mConnection[i].mEnd == _point1 || _point1.mConnection[i].mEnd == _point2)
                {
                    return _point1.mConnection[i];
                }
            }
        }

        return null;
    }


    int GetNodesUntilEnd(Intersection _in, Intersection _dest)
    {
        int i = 0;

        while (true)
        {
            i++;
            Intersection[] nodes = GetNodes(_in);

            for (int j = 0; j < nodes.Length; j++)
            {
                if (nodes[j] == _dest)
                    return i;
            }
        }
    }
    /// <summary>
    /// Picks the next road by its cost: (length + cars) / 10 plus the Manhattan distance from the
    /// neighbour to _dest in X and Z.
    /// </summary>
    public Road NextNode(Intersection _cur, Intersection _dest)
    {
        // gets the next node in the path
        
        Intersection[] nodes = GetNodes(_cur);

        int bestNode = -1;
        int lowestF = -1;

        for (int i = 0; i < nodes.Length; i++)
        {
            // base values:

            // road's current length
            Road road = GetRoadBetween(_cur, nodes[i]);
            float DistToNode = road.mRoadCurve.GetLength();

            // number of cars on road
            int CarsOnRoad = road.mCars.Count;
            
            // heuristic
            int F = ((int)DistToNode + CarsOnRoad) / 10;
            float dis_X = (_dest.transform.position - nodes[i].transform.position).x;
            float dis_Z = (_dest.transform.position - nodes[i].transform.position).z;
            int H = (int)(Mathf.Abs(dis_X) + Mathf.Abs(dis_Z));
            int cost = F + H;

            // fitness
            if (lowestF == -1 || cost < lowestF)
            {
                bestNode = i;
                lowestF = cost;
            }
        }

        // if we're starting, return our road
        if (bestNode == -1)
        {
            // This is only reached when _cur has no roads, and then nodes[0] throws.
            return GetRoadBetween(_cur, nodes[0]);
        }

        // return the best node
        return GetRoadBetween(_cur, nodes[bestNode]);
    }
}
