/*
 * Serializable list of the NodePath objects drawn for one map level, filled through
 * MapPaths.AddPath.
 */
using System;

using System.Collections.Generic;

using UnityEngine;



namespace Astrea

{

    [Serializable]

    public class MapLevelPaths

    {

        public List<NodePath> paths = new List<NodePath>();



        public void Add(NodePath path)

        {

            paths.Add(path);

        }



        public void Clear()

        {

            paths.Clear();

        }

    }

}
