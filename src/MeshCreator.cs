/*
 * Builds this object's mesh through PMDLL in Start, copies it to any MeshCollider, then reads the
 * mesh's target points, moves up to that many children onto them and sends the world-space list to
 * the parent's updateplanttargets. A meshtype of -1 skips all of this.
 */
using UnityEngine;
using System;
public class MeshCreator : MonoBehaviour {

    public int meshtype;
    public int createtype;
    // Use this for initialization
    void Start () {

        if (meshtype == -1)
            return;
        // For meshtype 13 with createtype 0, two PMDLL values are set before the mesh is built,
        // one drawn from 0 to 17.
        if (meshtype==13 && createtype==0)
        {
            PMDLL.setReal(1);
            PMDLL.setInt(UnityEngine.Random.Range(0, 18));
        }

        PMDLL.createMesh(this.gameObject, meshtype, 0);

        MeshCollider meshcollider = GetComponent<MeshCollider>();
        if (meshcollider)
        {
            meshcollider.sharedMesh = gameObject.GetComponent<MeshFilter>().mesh;
        }
      

        int targetcnt = PMDLL.gettargetcnt();

        if (targetcnt > 0)
        {
  


            Vector3[] _targets = new Vector3[targetcnt];

           
            PMDLL.getTargets(_targets);


            for (int i = 0; i<targetcnt; i++)
            {
                if (i < transform.childCount)
                {
                    GameObject go = transform.GetChild(i).gameObject;
                    go.transform.position = transform.TransformPoint(_targets[i]);


                }
            }

            // MainScene sets plants at world positions.
            for (int i = 0; i < targetcnt; i++)
                _targets[i] = transform.TransformPoint(_targets[i]);
            transform.parent.SendMessage("updateplanttargets", _targets);
        }



    }
	
	
}
