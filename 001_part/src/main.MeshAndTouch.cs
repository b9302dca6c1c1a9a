/*
 * Fits one garment mesh inside or around another on a body model, and runs the try-on flow and the
 * touch, mouse and zoom input around it. Each fitting method scales vertices by scalevale into
 * world units and casts horizontal physics rays toward the body's vertical axis, against the
 * "cloth" and "model" layers. It moves each vertex just inside the outer garment or just off the
 * body, then divides back and writes the array into the mesh. Colliders are added to or removed
 * from clothwww, clothCoat and cube_ku before the ray passes, which decides what a cloth-layer ray
 * can hit, and they are removed again at the end. Choosing a garment goes TryCloth_OnClick, then
 * setGlobalClothInfo, then TryCloth_Logic, filling Global and GlobalData fields that other code
 * reads. OnGUI routes every GUI event through DeskRayCheck's long-press timer (raytime,
 * startCheck, NeedCheck) and then the pinch-zoom and zoom-reset steps.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;

public partial class main : MonoBehaviour {

    #region ==============================(继续修改该模特穿该衣服的效果)

    /// <summary>
    /// Reshapes wwwmesh (the garment worn under clothCoat) so its vertices stay between the coat
    /// and the body, then pushes coat vertices that inner cloth pokes through. wwwmesh needs at
    /// least two vertices, and clothwww, clothCoat and the BodyUIManager cubes and colliders must
    /// exist. wwwmesh is changed in place and returned.
    /// </summary>
    public Mesh coatINtop_toOne_old(Mesh coatmesh, Mesh wwwmesh, float scalevale = 0.01f)
    {
        // Runs before any ray against the model layer; modelmeshCube is destroyed once both passes
        // are done.
        createCurModelMesh(curSex);

        cloth_attribute ca = clothwww.GetComponent<cloth_attribute>();

        bool parentIsTY = false;
        // A 连体 label or the LTY flag turns off the hem-height pass further down.
        if (ca.clothlabel.Contains("连体") | ca.curTypeFlag == Global.TypeFlags.LTY)
        {
            parentIsTY = true;
        }

        // Among these three objects, only clothCoat keeps a collider during the first pass, so
        // cloth-layer rays from clothwww's own vertices cannot stop on clothwww or on cube_ku.
        if (clothwww.GetComponent<MeshCollider>() != null)
        {
            DestroyImmediate(clothwww.GetComponent<MeshCollider>());
        }

        if (clothCoat.GetComponent<MeshCollider>() == null)
        {
            clothCoat.AddComponent<MeshCollider>();
        }

        if (cube_ku != null && cube_ku.GetComponent<MeshCollider>() != null)
        {
            DestroyImmediate(cube_ku.GetComponent<MeshCollider>());
        }

        Vector3[] topmv = wwwmesh.vertices;
        Vector3[] topmvnormal = wwwmesh.normals;

        Vector3[] coatmv = coatmesh.vertices;
        Vector3[] coatmvnormal = coatmesh.normals;

        LayerMask clothmask = 1 << (LayerMask.NameToLayer("cloth"));
        LayerMask modelmask = 1 << (LayerMask.NameToLayer("model"));

        // The gap between the first two vertices is the layer spacing unit for every offset below.
        // For example, vertices 0.8 mesh units apart at the default scale give 0.008.
        float healfdis = Vector3.Distance(topmv[0], topmv[1]) * scalevale;

        RaycastHit hit, hit2;

        float clothHeight = 1.3f;
        // Used as the sine's denominator in the skirt blend. For example, wwwmesh bottom at -40
        // and coat bottom at -60 give 20 / 1.3 * 0.01 ≈ 0.154.
        float deltaHeight = (wwwmesh.bounds.min.y - coatmesh.bounds.min.y) / clothHeight * scalevale;//衣服前后襟的高度差

        for (int i = 0; i < topmv.Length; i++)
        {
            // Moves into world units so rays and the BodyUIManager cube positions can be compared
            // with it.
            topmv[i] = topmv[i] * scalevale;

            // Vertices outside an arm are collapsed onto one of two position cubes. Vertices below
            // LeftPositionCube go to LeftPositionCube2, the rest go to LeftPositionCube. A coat
            // labelled 背心 leaves them where they are.
            if (leftArmout(topmv[i]))
            {
                if (!clothCoat.GetComponent<cloth_attribute>().clothlabel.Contains("背心"))
                {
                    if (topmv[i].y < BodyUIManager.getInstance().LeftPositionCube.transform.position.y)
                    {
                        topmv[i] = BodyUIManager.getInstance().LeftPositionCube2.transform.position;
                    }
                    else
                    {
                        topmv[i] = BodyUIManager.getInstance().LeftPositionCube.transform.position;
                    }
                }
            }
            else if (rightArmout(topmv[i]))
            {
                if (!clothCoat.GetComponent<cloth_attribute>().clothlabel.Contains("背心"))
                {
                    if (topmv[i].y < BodyUIManager.getInstance().RightPositionCube.transform.position.y)
                    {
                        topmv[i] = BodyUIManager.getInstance().RightPositionCube2.transform.position;
                    }
                    else
                    {
                        topmv[i] = BodyUIManager.getInstance().RightPositionCube.transform.position;
                    }
                }
            }
            else
            {
                // By default the ray aims at the axis point at the vertex's own height. For
                // example, vertex (0.1, 1.2, 0.05) aims at (0, 1.2, 0) over about 0.112.
                Vector3 PositionCube = new Vector3(0, topmv[i].y, 0);
                Vector3 curVector = PositionCube - topmv[i];
                float cencentdis = Vector3.Distance(topmv[i], PositionCube);

                // Inside the right or left shoulder box (0.01 margin), the ray aims at that side's
                // position cube instead of the axis.
                if (BoxContainsPoint(BodyUIManager.getInstance().RightCollider.transform, topmv[i], 0.01f))
                {
                    PositionCube = BodyUIManager.getInstance().RightPositionCube.transform.position;
                    curVector = PositionCube - topmv[i];
                    cencentdis = Vector3.Distance(topmv[i], PositionCube);
                }
                else if (BoxContainsPoint(BodyUIManager.getInstance().LeftCollider.transform, topmv[i], 0.01f))
                {
                    PositionCube = BodyUIManager.getInstance().LeftPositionCube.transform.position;
                    curVector = PositionCube - topmv[i];
                    cencentdis = Vector3.Distance(topmv[i], PositionCube);
                }


                //获取衣服背面第一层点
                if (Physics.Raycast(topmv[i], curVector, out hit, cencentdis, clothmask))
                {
                    // The first cloth hit is the coat's inner surface; endPoint lies half a
                    // spacing unit further inward.
                    Vector3 modelPoint = hit.point;
                    Vector3 endPoint = modelPoint + curVector.normalized * healfdis / 2;

                    Vector3 curNumber2 = (endPoint - topmv[i]).normalized;
                    float dis2 = Vector3.Distance(topmv[i], endPoint);

                    //再检测后面第二层点
                    if (Physics.Raycast(topmv[i] - curNumber2.normalized * healfdis, curNumber2, out hit2, dis2 + healfdis, modelmask))
                    {
                        // The body ray starts one unit behind the vertex so a body surface at the
                        // vertex itself is still hit. The vertex is then set back from the body by
                        // half the coat-to-body gap, capped at half a unit. With a unit of 0.008,
                        // a gap of 0.006 gives 0.003 and a gap of 0.02 gives 0.004.
                        Vector3 cur2Dpoint = hit2.point;
                        float cur2Ddis = Vector3.Distance(modelPoint, cur2Dpoint);

                        if (cur2Ddis < healfdis)
                        {
                            topmv[i] = cur2Dpoint - curNumber2 * cur2Ddis / 2;
                        }
                        else
                        {
                            topmv[i] = cur2Dpoint - curNumber2 * healfdis / 2;
                        }
                    }
                    else
                    {
                        // With no body behind the coat, the vertex rests just inside the coat.
                        topmv[i] = endPoint;
                    }
                }

                //解决里肩膀问题
                if (topmv[i].y < BodyUIManager.getInstance().PositionCube.transform.position.y)
                {
                    // Only vertices below PositionCube and with smaller z than it get this pass.
                    // curVector and cencentdis still describe the position before the move above.
                    if (topmv[i].z < BodyUIManager.getInstance().PositionCube.transform.position.z)
                    {
                        //线A，B衣服，C人体
                        //第一层检测线A
                        if (Physics.Raycast(topmv[i] - curVector.normalized * healfdis * 30, curVector, out hit, cencentdis + healfdis * 30, clothmask))
                        {
                            //第二层检测C
                            if (Physics.Raycast(new Vector3(0, topmv[i].y, 0), -curVector, out hit, cencentdis + healfdis * 30, clothmask))
                            {
                            }
                            else if (Physics.Raycast(topmv[i], curVector, out hit, cencentdis, modelmask))
                            {
                                // The ray from 30 units outside must hit cloth, and the outward
                                // ray from the axis must miss cloth. Then a vertex above DownCube
                                // is snapped onto the body surface.
                                Vector3 modelPoint = hit.point;
                                float realdis = Vector3.Distance(topmv[i], modelPoint);
                                if (topmv[i].y > BodyUIManager.getInstance().DownCube.transform.position.y)
                                {
                                    topmv[i] = modelPoint;
                                }
                            }
                        }
                    }
                }




                //裤子检测前后襟的高度情况
                if (!parentIsTY)
                {

                    // Only vertices within 15 mesh units of the coat's lowest point take the hem
                    // pass. For example, a coat bottom of -60 gives a world threshold of -0.45.
                    if (topmv[i].y <= (coatmesh.bounds.min.y + 15) * scalevale)
                    {
                        // curVector3 points horizontally outward, and its length equals cendis.
                        float cendis = Vector3.Distance(topmv[i], new Vector3(0, topmv[i].y, 0));

                        Vector3 curVector3 = topmv[i] - new Vector3(0, topmv[i].y, 0);

                        // Probes 19 heights above the vertex, 2 * scalevale apart (0.02 to 0.38 by
                        // default). Only the first height whose inward ray hits cloth is used,
                        // then the loop breaks.
                        for (int n = 1; n < 20; n++)
                        {
                            Vector3 testPoint = topmv[i] + new Vector3(0, scalevale * n * 2, 0);
                            if (Physics.Raycast(testPoint, -curVector3, out hit, cendis, clothmask))
                            {
                                Vector3 modelPoint = hit.point;
                                float realdis = Vector3.Distance(testPoint, modelPoint);
                                // The body ray runs from the vertex itself, only as far as the
                                // coat hit was from the raised probe.
                                if (Physics.Raycast(topmv[i], -curVector3, out hit, realdis, modelmask))
                                {
                                    Vector3 targetPoint = hit.point;
                                    float reallydis = Vector3.Distance(modelPoint, targetPoint);

                                    if (reallydis < healfdis)
                                    {
                                        topmv[i] = targetPoint + curVector3 * reallydis;
                                    }
                                    else
                                    {
                                        topmv[i] = targetPoint + curVector3 * healfdis;
                                    }

                                }
                                else
                                {
                                    // A 裙 label blends from the coat's line at vertex height
                                    // toward the vertex with t = sin(rise / deltaHeight * 90°) +
                                    // 0.1. With rise 0.05 and deltaHeight 0.154, t ≈ 0.49 + 0.1 =
                                    // 0.59. At the coat bottom t is 0.1, so the vertex is pulled
                                    // almost fully in. Vector3.Lerp clamps t to 0..1.
                                    if (ca.clothlabel.Contains("裙"))
                                    {

                                        Vector3 middlePoint = new Vector3(modelPoint.x, topmv[i].y, modelPoint.z);
                                        Vector3 tempPoint = Vector3.Lerp(middlePoint, topmv[i], Mathf.Sin((topmv[i].y - coatmesh.bounds.min.y * scalevale) / deltaHeight * 90 * Mathf.Deg2Rad) + 0.1f);
                                        topmv[i] = tempPoint;
                                    }
                                    else
                                    {
                                        // Other garments move straight inward by the probe-to-coat
                                        // distance.
                                        topmv[i] = topmv[i] - curVector3.normalized * realdis;
                                    }
                                }

                                break;
                            }
                        }
                    }

                }
            }
            // Back to mesh units before the array is written into the mesh.
            topmv[i] /= scalevale;
        }
        wwwmesh.vertices = topmv;

        // clothwww's collider was removed at the start, so this adds a new one built after the new
        // vertices are set. The coat pass then hits the reshaped inner garment.
        if (clothwww.GetComponent<MeshCollider>() != null)
        {
            DestroyImmediate(clothwww.GetComponent<MeshCollider>());
        }
        else
        {
            clothwww.AddComponent<MeshCollider>();
        }

        // The coat loses its collider so its own rays cannot stop on itself.
        if (clothCoat.GetComponent<MeshCollider>() != null)
        {
            DestroyImmediate(clothCoat.GetComponent<MeshCollider>());
        }

        //背心衣服不做任何处理
        if (!clothCoat.GetComponent<cloth_attribute>().clothlabel.Contains("背心"))
        {
            //矫正大衣
            for (int i = 0; i < coatmv.Length; i++)
            {
                // The same scaling is applied to the coat vertices.
                coatmv[i] = coatmv[i] * scalevale;

                Vector3 PositionCube = new Vector3(0, coatmv[i].y, 0);
                Vector3 curVector = (coatmv[i] - PositionCube).normalized;
                float cencentdis = Vector3.Distance(coatmv[i], PositionCube);

                //正矢量
                if (Physics.Raycast(coatmv[i] + coatmvnormal[i].normalized * healfdis * 2, -coatmvnormal[i], out hit, healfdis * 1.8f, clothmask))
                {
                    // The cloth ray covers from 2 units down to 0.2 units outside the vertex along
                    // its normal, so a hit means inner cloth shows through there. Only with no
                    // body along the normal, and inside RightArmCollider2 but not
                    // LeftArmCollider2, is the vertex pushed out past the hit by half a unit. For
                    // example, with a unit of 0.008 and a hit 0.01 away, it moves 0.014.
                    Vector3 modelPoint = hit.point;

                    //反矢量
                    if (Physics.Raycast(coatmv[i] + coatmvnormal[i].normalized * healfdis * 0.2f, coatmvnormal[i], out hit2, healfdis * 1.8f, modelmask))
                    {
                    }
                    else
                    {
                        if (!BoxContainsPoint(BodyUIManager.getInstance().LeftArmCollider2.transform, coatmv[i], 0.01f))
                        {
                            if (BoxContainsPoint(BodyUIManager.getInstance().RightArmCollider2.transform, coatmv[i], 0.01f))
                            {
                                float realdis = Vector3.Distance(coatmv[i], modelPoint);
                                coatmv[i] = coatmv[i] + coatmvnormal[i].normalized * (realdis + healfdis * 0.5f);
                            }
                        }

                    }
                }

                coatmv[i] /= scalevale;
            }
        }


        // Writes into clothCoat's MeshFilter.mesh. Unity gives that renderer its own mesh instance
        // when it is read this way.
        clothCoat.GetComponent<MeshFilter>().mesh.vertices = coatmv;

        // Removes every collider this method added, so the next fitting call starts from the same
        // collider setup.
        if (modelmeshCube != null)
        {
            Destroy(modelmeshCube);
        }
        if (clothCoat.GetComponent<MeshCollider>() != null)
        {
            Destroy(clothCoat.GetComponent<MeshCollider>());
        }

        if (clothwww.GetComponent<MeshCollider>() != null)
        {
            DestroyImmediate(clothwww.GetComponent<MeshCollider>());
        }

        return wwwmesh;
    }

    /// <summary>
    /// Fits bottommesh (the garment on cube_ku) inside topmesh (clothwww), then pushes low top
    /// vertices outward over it. Any exception is logged and bottommesh is still returned. Vertices
    /// are assigned only at the end, so an earlier failure leaves both meshes as they were.
    /// </summary>
    public Mesh bottomINtop(Mesh topmesh, Mesh bottommesh, float scalevale = 0.01f)
    {
        try
        {
            cloth_attribute ca = cube_ku.GetComponent<cloth_attribute>();
            createCurModelMesh(curSex);

            // clothwww's collider is always rebuilt so it matches its current vertices. The
            // bottom's and coat's colliders are removed, leaving clothwww as the cloth-layer
            // target among these three.
            if (clothwww.GetComponent<MeshCollider>() == null)
            {
                clothwww.AddComponent<MeshCollider>();
            }
            else
            {
                DestroyImmediate(clothwww.GetComponent<MeshCollider>());
                clothwww.AddComponent<MeshCollider>();
            }
            if (cube_ku.GetComponent<MeshCollider>() != null)
            {
                DestroyImmediate(cube_ku.GetComponent<MeshCollider>());
            }
            if (clothCoat != null && clothCoat.GetComponent<MeshCollider>() != null)
            {
                DestroyImmediate(clothCoat.GetComponent<MeshCollider>());
            }

            Vector3[] bottommvnormal = bottommesh.normals; //逐顶点法线线
          Vector3[] bottommv = bottommesh.vertices;
            Vector3[] topmv = topmesh.vertices;
            Vector3 topsub;
            float deltaHeight = 0;

            // cube_all needs at least four BoxColliders; their world bounds choose which top
            // vertices are flared.
            Bounds BodysplineBounds1 = cube_all[0].GetComponent<BoxCollider>().bounds;
            Bounds BodysplineBounds2 = cube_all[1].GetComponent<BoxCollider>().bounds;
            Bounds BodysplineBounds3 = cube_all[2].GetComponent<BoxCollider>().bounds;
            Bounds BodysplineBounds4 = cube_all[3].GetComponent<BoxCollider>().bounds;

            // Spacing unit from the first two bottom vertices, used like healfdis in the other
            // method.
            float hafdis = Vector3.Distance(bottommv[0], bottommv[1]) * scalevale;

            RaycastHit hit;
            GameObject coat;
            LayerMask clothmask = 1 << (LayerMask.NameToLayer("cloth"));
            LayerMask modelmask = 1 << (LayerMask.NameToLayer("model"));

            //衣服高度系数
            float clothHeight = 1.3f;
            //不同衣服的前后襟高度插补分辨率
            deltaHeight = (bottommesh.bounds.min.y - topmesh.bounds.min.y) / clothHeight * scalevale;
            for (int i = 0; i < bottommv.Length; i++)
            {
                bottommv[i] *= scalevale;
                Vector3 modelPoint;

                // The ray target is the axis point at the vertex's height.
                modelPoint = new Vector3(0, bottommv[i].y, 0);




                Vector3 curVector = modelPoint - bottommv[i];
                float cenddis = Vector3.Distance(bottommv[i], modelPoint);
                //检测衣服
                if (Physics.Raycast(bottommv[i], curVector, out hit, cenddis, clothmask))
                {
                    //第一层检测成功 检测第二层
                    Vector3 curPoint = hit.point;
                    // curVector is not normalized, so this lies 0.4 of the vertex-to-axis distance
                    // past the hit. For a vertex 0.15 from the axis, that is 0.06 beyond the top's
                    // inner surface.
                    Vector3 realendpoint = curPoint + curVector * 0.4f;
                    Vector3 curVector2 = (realendpoint - bottommv[i]).normalized;

                    float dis = Vector3.Distance(bottommv[i], realendpoint);
                    // Same placement rule: half the top-to-body gap off the body, at most half a
                    // unit.
                    if (Physics.Raycast(bottommv[i] - curVector2.normalized * hafdis, curVector2, out hit, dis + hafdis, modelmask))
                    {
                        Vector3 cur2point = hit.point;
                        float tempdis = Vector3.Distance(curPoint, cur2point);
                        if (tempdis < hafdis)
                        {
                            bottommv[i] = cur2point - curVector2 * tempdis / 2;
                        }
                        else
                        {
                            bottommv[i] = cur2point - curVector2 * hafdis / 2;
                        }
                    }
                    else
                    {
                        bottommv[i] = realendpoint;
                    }

                }

                //裤子检测前后襟的高度情况
                if (bottommv[i].y <= (topmesh.bounds.min.y + 15) * scalevale)
                {

                    // Hem pass for bottom vertices within 15 mesh units of the top's lowest point.
                    float cendis = Vector3.Distance(bottommv[i], new Vector3(0, bottommv[i].y, 0));

                    Vector3 curVector3 = bottommv[i] - new Vector3(0, bottommv[i].y, 0);

                    // Probes 50 heights from the vertex itself upward, scalevale apart (0 to 0.49
                    // by default), and uses the first that hits cloth.
                    for (int n = 0; n < 50; n++)
                    {
                        Vector3 testPoint = bottommv[i] + new Vector3(0, scalevale * n, 0);
                        if (Physics.Raycast(testPoint, -curVector3, out hit, cendis, clothmask))
                        {
                            // The cloth hit is dropped to the vertex's height before blending with
                            // the same sine factor as the skirt case above.
                            Vector3 modelPoint1 = new Vector3(hit.point.x, bottommv[i].y, hit.point.z);

                            Vector3 tempPoint = Vector3.Lerp(modelPoint1, bottommv[i], Mathf.Sin((bottommv[i].y - topmesh.bounds.min.y * scalevale) / deltaHeight * 90 * Mathf.Deg2Rad) + 0.1f);

                            //到这里得到了插补的一个点
                            Vector3 curvector = (tempPoint - bottommv[i]).normalized;
                            float tempdis = Vector3.Distance(bottommv[i], tempPoint);
                            // If the body lies on the way to the blended point, the vertex keeps
                            // the usual half-gap from it instead.
                            if (Physics.Raycast(bottommv[i] - curvector.normalized * hafdis, curvector, out hit, tempdis + hafdis, modelmask))
                            {
                                Vector3 modelPoint2 = hit.point;
                                float tempdis2 = Vector3.Distance(modelPoint1, modelPoint2);
                                if (tempdis2 < hafdis)
                                {
                                    bottommv[i] = modelPoint2 - curvector * tempdis2 / 2;
                                }
                                else
                                {
                                    bottommv[i] = modelPoint2 - curvector * hafdis / 2;
                                }
                            }
                            else
                            {
                                bottommv[i] = tempPoint;
                            }

                            break;
                        }
                    }

                }


                bottommv[i] /= scalevale;
            }

            // Flares top vertices at or below the bottom mesh's top edge that lie inside any body
            // box (tested in world units). Each is pushed horizontally away from the bottom's
            // centre line by dis * 0.02 mesh units, since a negative MoveTowards step moves away
            // from the target. For example, a vertex 10 units below the bottom's top moves 0.2
            // units out.
            for (int i = 0; i < topmv.Length; i++)
            {
                float bottommaxhig = topmv[i].y;
                float dis = bottommesh.bounds.max.y - topmv[i].y;
                float pixels = 0.02f;
                topsub = new Vector3(bottommesh.bounds.center.x, bottommaxhig, bottommesh.bounds.center.z);
                if (topmv[i].y <= bottommesh.bounds.max.y)
                {
                    if (BodysplineBounds1.Contains(topmv[i] * scalevale) || BodysplineBounds2.Contains(topmv[i] * scalevale) || BodysplineBounds3.Contains(topmv[i] * scalevale) || BodysplineBounds4.Contains(topmv[i] * scalevale))
                    {
                        // With a coat present, a move is dropped when the ray back from the new
                        // position hits an object whose name contains "coat". The coloured lines
                        // show the outcome in the Scene view for 200 seconds.
                        if (clothCoat == null)
                        {

                            topmv[i] = Vector3.MoveTowards(topmv[i], topsub, -dis * pixels);

                        }
                        else
                        {
                            Vector3 testvertor = (topmv[i]);
                            Vector3 moveses = Vector3.MoveTowards(topmv[i], topsub, -dis * pixels);
                            float movedis = Vector3.Distance(testvertor, moveses) * scalevale;
                            Vector3 testvector = moveses - testvertor;
                            if (Physics.Raycast(((moveses) * scalevale), -testvector.normalized, out hit, movedis, clothmask))
                            {
                                if (!hit.transform.name.Contains("coat"))
                                {
                                    topmv[i] = moveses;
                                    Debug.DrawLine(((topmv[i]) * scalevale), ((testvertor) * scalevale), Color.green, 200f);
                                }
                                else
                                {
                                    Debug.DrawLine(((topmv[i]) * scalevale), ((testvertor) * scalevale), Color.red, 200f);
                                }
                            }
                            else
                            {
                                topmv[i] = moveses;
                                Debug.DrawLine(((topmv[i]) * scalevale), ((testvertor) * scalevale), Color.blue, 200f);
                            }



                        }

                    }
                }



            }


            // The top vertices go to clothwww's MeshFilter mesh, while the bottom's vertices go
            // into the mesh passed in.
            if (modelmeshCube != null)
            {
                Destroy(modelmeshCube);
            }
            clothwww.GetComponent<MeshFilter>().mesh.vertices = topmv;
            bottommesh.vertices = bottommv;
        }
        catch (Exception e)
        {
            Debug.LogError("bottomINtop>>>e.Message:" + e.Message);
        }

        return bottommesh;
    }




    /// <summary>
    /// On teardown, the worker thread is stopped before unused assets are unloaded and a collection
    /// is forced.
    /// </summary>
    void OnDestroy()
    {
        Debug.LogWarning("OnDestroy>>>");
        CloseALLThread();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

    }

    /// <summary>
    /// Same cleanup as OnDestroy, then an explicit quit.
    /// </summary>
    void OnApplicationQuit()
    {
        CloseALLThread();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Application.Quit();
    }

    /// <summary>
    /// Clearing workThread makes later calls skip, so the quit and destroy paths can both call
    /// this.
    /// </summary>
    void CloseALLThread()
    {
        if (workThread != null)
        {
            workThread.Abort();
            workThread = null;
        }
    }

    /// <summary>
    /// Stops with a toast when judgeSizeLimit reports true. Otherwise it applies the chosen size
    /// and colour, resets the cloth's attribute data if present, and hands the cloth to
    /// setGlobalClothInfo, which ends in TryCloth_Logic.
    /// </summary>
    public void TryCloth_OnClick()
    {
        if (SKUWindow.GetComponent<SKUController>().judgeSizeLimit())
        {
            FindObjMgr.getConstant().ShowToastPanel("当前尺码不适合模特身材,请选择合适尺码！", new Vector3(0, -300, 0));
            return;
        }
        SKUWindow.GetComponent<SKUController>().setSizeAndColor();

        if (SKUWindow.GetComponent<SKUController>().curCloth.GetComponent<cloth_attribute>())
        {
            SKUWindow.GetComponent<SKUController>().curCloth.GetComponent<cloth_attribute>().resetdata();
        }

        setGlobalClothInfo(SKUWindow.GetComponent<SKUController>().curCloth);
    }

    /// <summary>
    /// Refuses with a tip while Global.G_IsCanTry is false. Otherwise it resets the load state and
    /// the three creation flags and updates the suit flags from Global.G_FitData.G_curCA.
    /// </summary>
    public void TryCloth_Logic()
    {
        if (Global.G_IsCanTry == false)
        {
            FindObjMgr.getConstant().ShowTipPanel(Constant.Toast_bodyLimit);
            return;
        }

        // The body manager may hold mainMgr's model; the older try-on turns main's.
        BodyUIManager.getInstance().onModel(Doll, () =>
        {
            if (BodyUIManager.getInstance().getmodelGlobal() != null)
            {
                BodyUIManager.getInstance().getmodelGlobal().transform.localRotation = Quaternion.Euler(90, 90, 0);
            }
        });

        // "_K" is stored only when the chosen item has a KS or KSNY flag and the worn clothwww
        // passes IsCanKS.
        if (IsCoatCltoh(Global.G_FitData.G_curCA))
        {
            GlobalData.G_curCoat = "_K";
        }
        else
        {
            GlobalData.G_curCoat = string.Empty;
        }

        // Clearing the W, K and C creation flags after the load state is set makes the garments be
        // built again.
        setGlobalState(LoadObjState, string.Empty);
        IsCreateclothW = false;
        IsCreateclothK = false;
        IsCreateclothC = false;

        //判断显示推荐码 & 推荐商品界面
        if (!FindObjMgr.getConstant().QuanObj.activeSelf)
        {
            FindObjMgr.getConstant().QuanObjShow(0); //启动进入试模界面推荐码 & 推荐商品界面
        }

        if (Doll != null)
        {
            //这里绝对不能添加任何信息 需要一个反馈机制
            BodyUIManager.getInstance().UpdateSliderData(curSex);
        }

        // The previous suit sign is kept before it is overwritten. IsChangepose is only cleared
        // when the new item is a suit.
        IsPreSuitDign = IsSuitSign;
        if (IsTZ(Global.G_FitData.G_curCA))
        {
            IsSuit = true;
            IsSuitSign = true;
            IsChangepose = false;
        }
        else
        {
            IsSuit = false;
            IsSuitSign = false;
        }
        FindObjMgr.getConstant().SKUWindow.SetActive(false);

        Global.G_IsCanTry = true;


    }

    /// <summary>
    /// True only for a YZ-flagged attribute whose label contains 连体; null gives false.
    /// </summary>
    bool IsLTYZ(cloth_attribute yz_ca)
    {
        if (yz_ca == null)
        {
            return false;
        }
        if (yz_ca.curTypeFlag == Global.TypeFlags.YZ && yz_ca.clothlabel.Contains("连体"))
        {
            return true;
        }
        return false;
    }

    bool IsYZ(cloth_attribute yz_ca)
    {
        if (yz_ca == null)
        {
            return false;
        }
        if (yz_ca.curTypeFlag == Global.TypeFlags.YZ)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A 套装 label or the TZ flag counts as a suit; null gives false.
    /// </summary>
    bool IsTZ(cloth_attribute tz_ca)
    {
        if (tz_ca == null)
        {
            return false;
        }
        if (tz_ca.clothlabel.Contains("套装") | tz_ca.curTypeFlag == Global.TypeFlags.TZ)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// coat_ca must be non-null. True needs the KS or KSNY flag, an existing clothwww, and IsCanKS
    /// on clothwww's attribute.
    /// </summary>
    bool IsCoatCltoh(cloth_attribute coat_ca)
    {
        if ((coat_ca.curTypeFlag == Global.TypeFlags.KS | coat_ca.curTypeFlag == Global.TypeFlags.KSNY) && clothwww != null)
        {
            cloth_attribute ca = clothwww.GetComponent<cloth_attribute>();
            if (IsCanKS(ca))
            {
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// A negative initial limit size id shows a tip and leaves every global untouched. Otherwise it
    /// copies the cloth's fields into Global and GlobalData, builds a fresh FitData from
    /// realclothName, and starts TryCloth_Logic.
    /// </summary>
    public void setGlobalClothInfo(GameObject curclothgameobj)
    {
        cloth_attribute curclotstruct = curclothgameobj.GetComponent<cloth_attribute>();
        if (curclotstruct.getInitLimitSizeId() < 0)
        {
            FindObjMgr.getConstant().ShowTipPanel(Constant.Toast_bodyLimit);
            return;
        }
        GlobalData.clothName = curclotstruct.clothName;
        Global.URL = curclotstruct.clothURL;
        GlobalData.sizeID = curclotstruct.selfSizeId;
        GlobalData.serverID = curclotstruct.serverID + GlobalData.sizeID;
        Global.curTypeFlag = curclotstruct.curTypeFlag;

        //创建假的FitData类 用于不同衣服检测
        Global.G_FitData = new FitData(curclotstruct.realclothName);

        //判断裤子裙子 使用layout的RightToLeft方式  curClothKind值为1时代表 裤子裙子 值为0时代表非裤子裙子
        bool isKUQUN = Global.G_FitData.clothlabel.Contains("裤") | curclotstruct.clothType.Contains("裤") | curclotstruct.clothType.Contains("裙子");
        // G_curClothKind is 1 when the FitData label contains 裤, or clothType contains 裤 or 裙子; it
        // is 0 otherwise.
        if (isKUQUN)
        {
            GlobalData.G_curClothKind = 1;
        }
        else
        {
            GlobalData.G_curClothKind = 0;
        }
        try
        {
            // A failing material lookup is only logged, and the try-on still goes ahead.
            Global.curMaterial = curclotstruct.getMaterial(string.Empty);
        }
        catch (Exception e)
        {
            Debug.LogError("BasketItemOnClick>>>:" + e.Message);
        }

        TryCloth_Logic();
    }

    /// <summary>
    /// True when any one of seven panels is active, which makes OnGUI ignore input.
    /// </summary>
    bool getModelNotRotate()
    {
        if (bodyDetectPanel.activeSelf | faceYSPanel.activeSelf | HeadPanel.activeSelf | FindObjMgr.getConstant().PhotoPanel.activeSelf | SKUWindow.activeSelf | BuyPanel.activeSelf | QuanPanel.activeSelf)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unity calls OnGUI once per GUI event, including layout and repaint, so the counters stepped
    /// below advance per event. The AR scene check comes after myTouch1, so only the desk ray check
    /// and camera steps are skipped there.
    /// </summary>
    void OnGUI()
    {
        if (getModelNotRotate())
        {
            return;
        }

        myTouch1();


        if (ARSceneOBJ != null)
        {
            return;
        }
        //射线检测
        DeskRayCheck();

        // Releasing the mouse starts the camera reset and ends zoom control, so the zoom eases
        // back to 3 until a pinch takes over again.
        if (Event.current.type == EventType.MouseUp)//用鼠标拖动就初始化数据
        {
            IsresetCameraAtrr = true;
            IsCameraScaleControl = false;
        }
        //是否开始摄像机复位 来自拖拽UP
        if (IsresetCameraAtrr)
        {
            resetCameraAtrr();
        }

        //摄像机缩放控制
        CameraScaleControl();
        //是否开始摄像机缩放控制
        if (!IsCameraScaleControl)
        {
            resetCameraScale();//摄像机缩放复位
        }
    }
    #region ============触屏模型拉近拉远
    /// <summary>
    /// Touch version of the long-press check. A finger that has moved less than 10 px and hits a
    /// cloth object named "Cube" adds to raytime. A cancelled touch allows checking again.
    /// </summary>
    void RayCheck()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                firstPosition = Input.GetTouch(0).position;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                secondPosition = Input.GetTouch(0).position;
                float distance = Vector2.Distance(firstPosition, secondPosition);
                if (distance < 10f)
                {
                    clothmask = 1 << (LayerMask.NameToLayer("cloth"));
                    Ray ray0 = ModelCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hitInfo0;
                    if (Physics.Raycast(ray0, out hitInfo0, 1000, clothmask.value))
                    {
                        Debug.DrawLine(ray0.origin, hitInfo0.point);
                        GameObject curGameObject = hitInfo0.collider.gameObject;
                        if (curGameObject.name == "Cube")
                        {
                            raytime++;
                            startCheck = true;
                        }
                    }
                }

                if (!startCheck)
                {
                    NeedCheck = false;
                    Debug.Log("over");
                }
            }
            if (Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                NeedCheck = true;
            }
        }
    }
    #endregion
    /// <summary>
    /// 射线检测衣服 点击衣服触发射线检测
    /// </summary>
    void DeskRayCheck()
    {
        #region ============排除不需要射线检测的界面
        // Every early return here leaves raytime and the flags unchanged.
        if (!HomePanel.activeSelf)
        {
            return;
        }

        if (FindObjMgr.getConstant().SKUWindow.activeSelf)
        {
            return;
        }

        if (!(curMainState == HomeState) ||
            !(GlobalState == NormalState))
        {
            return;
        }
        #endregion

        #region ============下按上按操作界面 需要禁止射线检测
        if (TopOnClick.IsTopDown)
        {
            return;
        }
        #endregion

        #region ============多点触控移动不进行射线检测操作
        // More than one finger on mobile clears the long-press state.
        if (Application.isMobilePlatform && Input.touchCount != 1)//移动端多触点暂时不支持变换模型角度
        {
            raytime = 0f;      
            startCheck = false;
            NeedCheck = false;
            return;
        }
        #endregion

        #region ==============================排除完成后开始进入触摸模型功能
        #region   鼠标按下操作MouseDown
        // A press resets the timer and records the GUI-space position. Only a cloth-layer hit
        // within 1000 units of ModelCamera starts the timer.
        if (Event.current.type == EventType.MouseDown)
        {
            DebugPanel.TouchState = "MouseDown";
            raytime = 0f;//下按初始化射线检测计时器             
            NeedCheck = true;//下按开始射线检测      

            //储存上按下按点位置
            firstPosition = Event.current.mousePosition;

            clothmask = 1 << (LayerMask.NameToLayer("cloth"));
            Ray ray0 = ModelCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo0;

            if (Physics.Raycast(ray0, out hitInfo0, 1000, clothmask.value))
            {
                startCheck = true;//射线检测成功 才允许下拖功能 开始计时
                Global.G_RayClothName = hitInfo0.collider.gameObject.name;//获取衣服名称
            }
        }
        #endregion
        #region   鼠标松开操作MouseUp
        // Releasing cancels the press and allows the next press to start a check.
        if (Event.current.type == EventType.MouseUp)
        {
            DebugPanel.TouchState = "MouseUp";
            NeedCheck = true;//需要鼠标上按结束操作
            startCheck = false;
            raytime = 0f;
        }
        #endregion
        #region   鼠标拖动操作MouseDrag
        // After a drag has gone too far, nothing more runs until the next press or release.
        if (!NeedCheck)
        {
            return;
        }

        if (Event.current.type == EventType.MouseDrag)
        {
            DebugPanel.TouchState = "MouseDrag";
            //储存移动点位置
            secondPosition = Event.current.mousePosition;

            //计算当前移动的距离
            float distance = Vector2.Distance(firstPosition, secondPosition);

            //移动中不需要触发射线检测
            startCheck = false;
            // A drag still counts while it stays within 25 px of the press point and over cloth;
            // such an event adds 2 to raytime with the step below. Otherwise the press is dropped.
            if (distance < 25f)
            {
                clothmask = 1 << (LayerMask.NameToLayer("cloth"));
                Ray ray0 = ModelCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitInfo0;
                if (Physics.Raycast(ray0, out hitInfo0, 1000, clothmask.value))
                {
                    Debug.DrawLine(ray0.origin, hitInfo0.point);
                    GameObject curGameObject = hitInfo0.collider.gameObject;
                    raytime++;
                    startCheck = true;
                    Global.G_RayClothName = hitInfo0.collider.gameObject.name;//获取衣服名称
                }
            }
            if (!startCheck)
            {
                raytime = 0f;
                startCheck = false;
                NeedCheck = false;
            }
        }
        #endregion
        #region   射线射中衣服计时操作
        // Counts every GUI event while the press is live. A held press opens the SKU window after
        // 26 counted events, because raytime must exceed 25.
        if (startCheck)
        {
            raytime++;
            if (raytime > 25f)//如果大于25   射线检测成功跳转
            {
                RayCheckSuccess();
            }
        }
        #endregion
        #endregion
    }
    #region ==============================具体射线检查成功操作逻辑

    /// <summary>
    /// Resets the press state before opening the SKU window, so the same hold cannot fire twice.
    /// </summary>
    void RayCheckSuccess()
    {
        raytime = 0f;//超作完成初始化射线检测器
        startCheck = false;
        NeedCheck = true;
        SKU_OnClick();
    }
    #endregion
    #region  ==============================其他功能网络 缩放 旋转等
    public static void CheckNetConnect()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                {
                    break;
                }
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    break;
                }
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Pinch zoom moves the SmoothFollow_torneno distance by the change in finger spacing divided
    /// by 100. For example, fingers spreading 50 px give 0.5 closer. Closer stops at 1.5 in
    /// MatchState and at 2.5 elsewhere. Pinching in moves out up to 3. The baseline is reset after
    /// each move, so offsets are incremental.
    /// </summary>
    void CameraScaleControl()
    {
        if (Input.touchCount > 1)
        {
            if (curMainState != HomeState && curMainState != MatchState)
            {
                return;
            }
            if (FindObjMgr.getConstant().QuanObj.activeSelf)
            {
                return;
            }

            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                oldDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            }

            if (Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                newDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                offset = (newDistance - oldDistance) / 100;

                if (offset > 0)//第一种方式放大缩小控制摄像头
                {
                    //第二种方式放大缩小控制摄像头
                    if (curMainState == MatchState)
                    {
                        if (ModelCamera.GetComponent<SmoothFollow_torneno>().distance - offset > 1.5f)
                        {
                            ModelCamera.GetComponent<SmoothFollow_torneno>().distance -= offset;
                        }
                        else
                        {
                            ModelCamera.GetComponent<SmoothFollow_torneno>().distance = 1.5f;
                        }
                    }
                    else
                    {
                        if (ModelCamera.GetComponent<SmoothFollow_torneno>().distance - offset > 2.5f)
                        {
                            ModelCamera.GetComponent<SmoothFollow_torneno>().distance -= offset;
                        }
                        else
                        {
                            ModelCamera.GetComponent<SmoothFollow_torneno>().distance = 2.5f;
                        }
                    }

                    IsCameraScaleControl = true;//开启摄像机缩放控制
                }
                else
                {
                    // Pinching in only marks zoom control while the distance stays under 3;
                    // reaching 3 snaps there, and the reset step then has nothing to do.
                    if (ModelCamera.GetComponent<SmoothFollow_torneno>().distance - offset < 3f)
                    {
                        ModelCamera.GetComponent<SmoothFollow_torneno>().distance -= offset;
                        IsCameraScaleControl = true;//开启摄像机缩放控制
                    }
                    else
                    {
                        ModelCamera.GetComponent<SmoothFollow_torneno>().distance = 3f;
                    }
                }
                oldDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);

            }

        }



    }

    /// <summary>
    /// Eases the distance toward 3 by 0.05 per call. From 2.5 that takes 10 calls. Any value above
    /// 3 snaps straight to 3.
    /// </summary>
    void resetCameraScale()
    {
        if (ModelCamera.GetComponent<SmoothFollow_torneno>().distance != 3f)
        {
            //摄像机缩放复位
            if (ModelCamera.GetComponent<SmoothFollow_torneno>().distance + 0.05f < 3f)
            {
                ModelCamera.GetComponent<SmoothFollow_torneno>().distance += 0.05f;
            }
            else
            {
                ModelCamera.GetComponent<SmoothFollow_torneno>().distance = 3f;
            }
        }
    }

    void CameraRoate()
    {
    }

    #endregion

    #endregion
}
