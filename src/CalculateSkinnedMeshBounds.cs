/*
 * Plain holders for per-vertex weight data. CVertexWeight keeps an index, local position and
 * weight, and CWeightList groups such entries, untyped, under one transform.
 */
using UnityEngine;
using System.Collections;

internal class CVertexWeight {
    
    public int index;				
    public Vector3 localPosition;	
    public float weight;			
    		
    public CVertexWeight(int i, Vector3 p, float w) {
        index = i;
        localPosition = p;
        weight = w;
    }
}
 
internal class CWeightList {
 

    public Transform transform;	
    				
    
    public ArrayList weights;		

    public CWeightList() {
        weights = new ArrayList();
    }
}
