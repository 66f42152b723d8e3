/*
 * Holds every drawn NodePath, grouped by map level, and finds the path that joins two nodes.
 * Clear(List<MapLevelNodes>) has to run before paths are added, because AddPath silently drops
 * paths for levels that don't exist yet.
 */
using System;

using System.Collections.Generic;

using UnityEngine;



namespace Astrea

{

    [Serializable]

    public class MapPaths

    {

        public List<MapLevelPaths> levels = new List<MapLevelPaths>();



        /// <summary>
        /// Returns the first path in the level that matches exactly, or through
        /// MapHistory.ANY_INDEX on one end. It returns null for an unknown level or when nothing
        /// matches. A path stored as (from 2, to ANY_INDEX) answers a query for 2 to 5.
        /// </summary>
        public NodePath GetPath(int levelIndex, int fromNodeIndex, int toNodeIndex)

        {

            if (levelIndex >= 0 && levelIndex < levels.Count)

            {

                var levelPaths = levels[levelIndex];

                for (int i = 0; i < levelPaths.paths.Count; i++)

                {

                    var path = levelPaths.paths[i];

                    if ((fromNodeIndex == path.FromNodeIndex && toNodeIndex == path.ToNodeIndex)

                     || ((fromNodeIndex == path.FromNodeIndex && path.ToNodeIndex == MapHistory.ANY_INDEX)

                      || (path.FromNodeIndex == MapHistory.ANY_INDEX && toNodeIndex == path.ToNodeIndex)))

                    {

                        return path;

                    }

                }

            }



            return null;

        }



        public void AddLevel(MapLevelPaths levelPaths)

        {

            levels.Add(levelPaths);

        }



        public void AddPath(int levelIndex, NodePath nodePath)

        {

            if (levelIndex >= 0 && levelIndex < levels.Count)

            {

                levels[levelIndex].Add(nodePath);

            }

        }



        public void Clear()

        {

            // Each level's own list is emptied before the levels themselves are dropped.
            ReduceLevels((level) => { level.Clear(); });

            levels.Clear();

        }



        public void DisableAllHighlights()

        {

            ReducePaths((path) => { path.SetHighlight(false); });

        }



        /// <summary>
        /// Leaves one empty MapLevelPaths per tower level, so level indices line up with
        /// mapTowerLevels.
        /// </summary>
        public void Clear(List<MapLevelNodes> mapTowerLevels)

        {

            Clear();



            for (int i = 0; i < mapTowerLevels.Count; i++)

            {

                levels.Add(new MapLevelPaths());

            }

        }



        private void ReduceLevels(Action<MapLevelPaths> callback)

        {

            for (int i = 0; i < levels.Count; i++)

            {

                callback(levels[i]);

            }

        }



        /// <summary>
        /// Visits every path of every level, in order, through ReduceLevels.
        /// </summary>
        private void ReducePaths(Action<NodePath> callback)

        {

            ReduceLevels((level) =>

            {

                for (int i = 0; i < level.paths.Count; i++)

                {

                    callback(level.paths[i]);

                }

            });

        }

    }

}
