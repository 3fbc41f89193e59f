/*
 * Mesh and outline geometry helpers. CreateMeshObject merges many placed copies of one reference
 * mesh into a single object and copies the reference's renderer settings. The rest smooth point
 * lists with quadratic or cubic Bezier windows, or smooth closed TriangleNet outlines, where
 * geometry X and Y map to Vector3 x and z with y set to 0. Chaikin smoothing uses the static
 * edgePoints, filled by ChaikinSmooth before the passes run, so sides lying on the outline's
 * bounding box are kept straight.
 */
using GameSparks.RT;
using Talnotor.DataTemplates;
using System.Collections.Generic;
using System.Linq;
using TriangleNet.Geometry;
using UnityEngine;

namespace Talnotor.Helpers
{
    public class MeshUtils : MonoBehaviour
    {
        /// <summary>
        /// Placement of one copy, relative to the combined object.
        /// </summary>
        public class MeshTransform
        {
            public Vector3 position;
            public Vector3 rotationEuler;
            public Vector3 scale;
        }

        /// <summary>
        /// Bounding-box values of the current ChaikinSmooth input, shared by every call of the
        /// class.
        /// </summary>
        private static List<float> edgePoints;
        /// <summary>
        /// Tolerance for equal coordinates; differences strictly below it count as equal.
        /// </summary>
        private static float eps = 0.001f;

        /// <summary>
        /// Returns a new object even when the reference has no MeshFilter; that object is empty and
        /// has no mesh.
        /// </summary>
        public static GameObject CreateMeshObject(Vector3 position, GameObject reference, List<MeshTransform> places)
        {
            var refObjMeshFilter = reference.GetComponent<MeshFilter>();
            if (refObjMeshFilter == null)
            {
                Debug.LogWarning($"Mesh not found on reference object {reference.name}");
                return new GameObject("Without meshes " + reference.name);
            }
            // One combine entry per place, all using the reference's shared mesh with that place's
            // TRS matrix.
            var combineInstances = new CombineInstance[places.Count];
            for (int i = 0; i < places.Count; i++)
            {
                combineInstances[i].mesh = refObjMeshFilter.sharedMesh;
                combineInstances[i].transform = Matrix4x4.TRS(places[i].position, Quaternion.Euler(places[i].rotationEuler), places[i].scale);
            }
            var compiledMeshObj = new GameObject("Combined " + reference.name + " mesh");
            // The combined object sits at position, so each place is an offset from it.
            compiledMeshObj.transform.position = position;
            var filter = compiledMeshObj.AddComponent<MeshFilter>();
            filter.mesh.CombineMeshes(combineInstances);
            // A renderer is added only if the reference has one; otherwise the result has geometry
            // but is not drawn.
            var refMeshRenderer = reference.GetComponent<MeshRenderer>();
            if(refMeshRenderer != null)
            {
                var renderer = compiledMeshObj.AddComponent<MeshRenderer>();
                CopyMeshRenderer(refMeshRenderer, renderer);
            }
            return compiledMeshObj;
        }

        /// <summary>
        /// Copies probe, shadow and motion-vector settings and the material array.
        /// </summary>
        private static void CopyMeshRenderer(MeshRenderer reference, MeshRenderer target)
        {
            target.lightProbeUsage = reference.lightProbeUsage;
            target.reflectionProbeUsage = reference.reflectionProbeUsage;
            target.probeAnchor = reference.probeAnchor;
            target.shadowCastingMode = reference.shadowCastingMode;
            target.receiveShadows = reference.receiveShadows;
            target.motionVectorGenerationMode = reference.motionVectorGenerationMode;
            target.materials = reference.materials;
        }

        /// <summary>
        /// Quadratic Bezier over windows of three points stepping by two, so neighbouring windows
        /// share an end point. Each window gives segmentsCount points. Fewer than three points, or
        /// zero segments, returns the input list itself.
        /// </summary>
        public static List<Vector3> SmoothCurve(List<Vector3> points, int segmentsCount)
        {
            if (points.Count < 3 || segmentsCount == 0)
                return points;
            List<Vector3> resultedPoints = new List<Vector3>();
            // With 5 points, windows are 0-1-2 and 2-3-4, and point 2 is emitted twice.
            for (int i = 0; i < points.Count - 1; i += 2)
            {
                int point0 = i;
                int point1 = i != (points.Count - 1) ? i + 1 : i % (points.Count - 1);
                // With an even count the last window wraps; with 4 points the second window is
                // 2-3-0.
                int point2 = (i + 1) != (points.Count - 1) ? i + 2 : (i + 1) % (points.Count - 1);
                for (int seg = 0; seg < segmentsCount; seg++)
                {
                    // t runs from 0 to 1 inclusive; with 4 segments it takes 0, 1/3, 2/3 and 1.
                    float time = seg / (float)(segmentsCount - 1);
                    resultedPoints.Add(CalculateQuadracticBezierPoint(time, points[point0], points[point1], points[point2]));
                }
            }
            return resultedPoints;
        }

        /// <summary>
        /// Cubic variant: windows of four stepping by three; with 6 points the second window wraps
        /// to 3-4-5-0.
        /// </summary>
        public static List<Vector3> SmoothCurveCubic(List<Vector3> points, int segmentsCount)
        {
            if (points.Count < 4 || segmentsCount == 0)
                return points;
            List<Vector3> resultedPoints = new List<Vector3>();
            for (int i = 0; i < points.Count - 1; i += 3)
            {
                int point0 = i;
                int point1 = i != (points.Count - 1) ? i + 1 : i % (points.Count - 1);
                int point2 = (i + 1) != (points.Count - 1) ? i + 2 : (i + 1) % (points.Count - 1);
                int point3 = (i + 2) < (points.Count - 1) ? i + 3 : (i + 2) % (points.Count - 1);
                for (int seg = 0; seg < segmentsCount; seg++)
                {
                    float time = seg / (float)(segmentsCount - 1);
                    resultedPoints.Add(CalculateCubicBezierPoint(time, points[point0], points[point1], points[point2], points[point3]));
                }
            }
            return resultedPoints;
        }

        /// <summary>
        /// (1-t)²p0 + 2(1-t)t·p1 + t²p2; at t = 0.5 the weights are 0.25, 0.5 and 0.25.
        /// </summary>
        private static Vector3 CalculateQuadracticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;

            Vector3 p = uu * p0;
            p += 2 * u * t * p1;
            p += tt * p2;
            return p;
        }
        /// <summary>
        /// Bernstein weights (1-t)³, 3t(1-t)², 3t²(1-t) and t³; at t = 0.5 they are 1/8, 3/8, 3/8
        /// and 1/8.
        /// </summary>
        private static Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;
            float uuu = uu * u;
            float ttt = tt * t;

            Vector3 p = uuu * p0;
            p += 3 * t * uu * p1;
            p += 3 * tt * u * p2;
            p += ttt * p3;
            return p;
        }



        /// <summary>
        /// Smooths a closed outline window by window as in SmoothCurve. A window where any
        /// neighbouring pair shares x or z within eps is copied unchanged, so axis-aligned tile
        /// edges stay straight.
        /// </summary>
        public static InputGeometry SmoothCurveGeometry(InputGeometry sourceGeometry, int segmentsCount = 5)
        {
            if (sourceGeometry.Count < 3 || segmentsCount == 0)
            {
                Debug.Log("Source geometry elements less than 3 or smooth segmentsCounts is 0");
                return sourceGeometry;
            }
            InputGeometry inputGeometry = new InputGeometry();
            // Geometry Y becomes z, so the outline lies in the XZ plane.
            var cubes = sourceGeometry.Points.Select(x => new Vector3((float)x.X, 0, (float)x.Y)).ToList();
            var srcPoints = new List<Vector3>();
            var resultPoints = new List<Vector3>();
            for (int i = 0; i < cubes.Count - 1; i += 2)
            {
                int point0 = i;
                int point1 = i < (cubes.Count - 1) ? i + 1 : i % (cubes.Count - 1);
                int point2 = i + 1 < (cubes.Count - 1) ? i + 2 : (i + 1) % (cubes.Count - 1);

                var cube0 = cubes[point0];
                var cube1 = cubes[point1];
                var cube2 = cubes[point2];
                // Any near-equal x or z between neighbours marks the window as lying on an edge.
                if (Mathf.Abs(cube0.x - cube1.x) < eps || Mathf.Abs(cube1.x - cube2.x) < eps || Mathf.Abs(cube0.z - cube1.z) < eps || Mathf.Abs(cube1.z - cube2.z) < eps)
                {
                    Debug.Log("<b>Dots at tiles edge</b>");
                    resultPoints.Add(cubes[point0]);
                    resultPoints.Add(cubes[point1]);
                    resultPoints.Add(cubes[point2]);
                    continue;
                }
                srcPoints.Add(cubes[point0]);
                srcPoints.Add(cubes[point1]);
                srcPoints.Add(cubes[point2]);
                resultPoints.AddRange(SmoothCurve(srcPoints, segmentsCount));
                srcPoints.Clear();
            }
            // Removes repeated points, such as shared window ends, before the ring is built.
            resultPoints = new HashSet<Vector3>(resultPoints).ToList();
            // Each point links to the next, and the last links back to index 0, closing the
            // outline.
            for (int i = 0; i < resultPoints.Count; i++)
            {
                inputGeometry.AddPoint(resultPoints[i].x, resultPoints[i].z);
                inputGeometry.AddSegment(i, (i + 1) % resultPoints.Count);
            }
            return inputGeometry;
        }

        /// <summary>
        /// Same input check and ring building as above, but smoothed with ChaikinSmooth at its
        /// default settings.
        /// </summary>
        public static InputGeometry SmoothCurveGeometryV2(InputGeometry sourceGeometry, int segmentsCount = 5)
        {
            if (sourceGeometry.Count < 3 || segmentsCount == 0)
            {
                Debug.Log("Source geometry elements less than 3 or smooth segmentsCounts is 0");
                return sourceGeometry;
            }
            InputGeometry inputGeometry = new InputGeometry();
            
            var cubes = sourceGeometry.Points.Select(x => new Vector3((float)x.X, 0, (float)x.Y)).ToList();
            var resultPoints = ChaikinSmooth(cubes);
            for(int i = 0; i < resultPoints.Count; i++)
            {
                inputGeometry.AddPoint(resultPoints[i].x, resultPoints[i].z);
                inputGeometry.AddSegment(i, (i + 1) % resultPoints.Count);
            }
            return inputGeometry;
        }

        /// <summary>
        /// Corner-cutting smoothing of a closed point ring. Each pass doubles the point count, so 4
        /// points with 3 passes give 8, 16 and then 32. Null or fewer than three points returns the
        /// input itself.
        /// </summary>
        public static List<Vector3> ChaikinSmooth(List<Vector3> sourcePoints, float tensionCoef = 0.6f, int segmentsCount = 3)
        {
            if (sourcePoints == null || sourcePoints.Count < 3) return sourcePoints;
            // Maps tension 0 to 1 onto a cut fraction of 0.05 to 0.45; the default 0.6 gives 0.29.
            float cuttingDist = 0.05f + (tensionCoef * 0.4f);
            List<Vector3> newPoints = new List<Vector3>();
            for (int i = 0; i < sourcePoints.Count; i++)
            {
                newPoints.Add(sourcePoints[i]);
            }
            // Edge values come from the source points once and are reused in every pass.
            edgePoints = new List<float>();
            FindEdgePoints(sourcePoints, ref edgePoints);
            for (int i = 0; i < segmentsCount; i++)
            {
                newPoints = GetSmootherChaikin(newPoints, cuttingDist);
            }
            return newPoints;
        }

        /// <summary>
        /// Each edge, including last to first, emits two points; an axis-aligned edge starting on a
        /// bounding line keeps its end points, and any other edge is cut.
        /// </summary>
        private static List<Vector3> GetSmootherChaikin(List<Vector3> sourcePoints, float cuttingDist)
        {
            List<Vector3> newPoints = new List<Vector3>();
            Vector3 Q = Vector3.zero;
            Vector3 R = Vector3.zero;
            for (int i = 0; i < sourcePoints.Count; i++)
            {
                int curPoint = i;
                int nextPoint = (i + 1) % sourcePoints.Count;
                if (IsPointsOnSameLine(sourcePoints[curPoint], sourcePoints[nextPoint]) && IsPointOnTileEdge(sourcePoints[curPoint], edgePoints))
                {
                    newPoints.Add(sourcePoints[curPoint]);
                    newPoints.Add(sourcePoints[nextPoint]);
                }
                else
                {
                    // Cut points lie cuttingDist of the way in from each end; with 0.25 from
                    // (0,0,0) to (4,0,4) they are (1,0,1) and (3,0,3).
                    Q = (1 - cuttingDist) * sourcePoints[curPoint] + cuttingDist * sourcePoints[nextPoint];
                    R = cuttingDist * sourcePoints[curPoint] + (1 - cuttingDist) * sourcePoints[nextPoint];
                    newPoints.Add(Q);
                    newPoints.Add(R);
                }
            }
            return newPoints;
        }

        /// <summary>
        /// True when the points share x or z within eps, meaning the edge is parallel to an axis.
        /// </summary>
        private static bool IsPointsOnSameLine(Vector3 p1, Vector3 p2)
        {
            if (EqualFloats(p1.x, p2.x) || EqualFloats(p1.z, p2.z))
                return true;
            return false; 
        }

        /// <summary>
        /// True if either x or z matches any of the four stored values, compared without telling x
        /// bounds from z bounds.
        /// </summary>
        private static bool IsPointOnTileEdge(Vector3 p1, List<float> edgePoints)
        {
            for (int i = 0; i < edgePoints.Count; i++)
            {
                if (EqualFloats(p1.x, edgePoints[i]) || EqualFloats(p1.z, edgePoints[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends, in order, the minimum x, maximum x, minimum z and maximum z; the Y-named locals
        /// hold the z values.
        /// </summary>
        private static void FindEdgePoints(List<Vector3> sourcePoints, ref List<float> edgePoints)
        {
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            for (int i = 0; i < sourcePoints.Count; i++)
            {
                int curPoint = i;
                if (sourcePoints[curPoint].x > maxX)
                    maxX = sourcePoints[curPoint].x;
                if (sourcePoints[curPoint].x < minX)
                    minX = sourcePoints[curPoint].x;
                if (sourcePoints[curPoint].z > maxY)
                    maxY = sourcePoints[curPoint].z;
                if (sourcePoints[curPoint].z < minY)
                    minY = sourcePoints[curPoint].z;
            }
            edgePoints.Add(minX);
            edgePoints.Add(maxX);
            edgePoints.Add(minY);
            edgePoints.Add(maxY);
        }

        private static bool EqualFloats(float a, float b)
        {
            return Mathf.Abs(a - b) < eps;
        }

        
    }
}
