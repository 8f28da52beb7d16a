/*
 * Static helpers that multiply a vector by a rotation matrix built from Euler-style angles.
 */
using UnityEngine;


public class Utils : MonoBehaviour
{
    public static Vector3 RotWallAroundEA(Vector3 vecToRot, Vector3 EA) {
        float c1, s1, c2, s2, c3, s3;

        c1 = Mathf.Cos(EA.x);
        s1 = Mathf.Sin(EA.x);
        c2 = Mathf.Cos(EA.y);
        s2 = Mathf.Sin(EA.y);
        c3 = Mathf.Cos(EA.z);
        s3 = Mathf.Sin(EA.z);
        
        // Only EA.y is used, in radians, so this is a rotation about the Y axis. With EA.y = π/2,
        // the vector (1, 0, 0) becomes (0, 0, -1).
        float a = c2;   float b = 0;    float c = s2;
        float d = 0;    float e = 1;    float f = 0;
        float g = -1.0f * s2;   float h = 0;    float j = c2;

        float out_x, out_y, out_z;

        out_x = (a*vecToRot.x + b*vecToRot.y + c*vecToRot.z);
        out_y = (d*vecToRot.x + e*vecToRot.y + f*vecToRot.z);
        out_z = (g*vecToRot.x + h*vecToRot.y + j*vecToRot.z);

        return new Vector3(out_x, out_y, out_z);
    }

    public static Vector3 RotateVector3(Vector3 vecToRot, Vector3 EA){
        float c1, s1, c2, s2, c3, s3;

        // Angles in this method are in degrees.
        c1 = Mathf.Cos(EA.x*Mathf.PI/180);
        s1 = Mathf.Sin(EA.x*Mathf.PI/180);
        c2 = Mathf.Cos(EA.y*Mathf.PI/180);
        s2 = Mathf.Sin(EA.y*Mathf.PI/180);
        c3 = Mathf.Cos(EA.z*Mathf.PI/180);
        s3 = Mathf.Sin(EA.z*Mathf.PI/180);

        // The matrix rotates about X by EA.z, then about Y by EA.y, then about Z by EA.x. For EA =
        // (90, 0, 0), the vector (1, 0, 0) maps to roughly (0, 1, 0).
        float a = c2*c1;    float b = (s3*s2*c1)-(c3*s1);   float c = (c3*s2*c1)+(s3*s1);
        float d = c2*s1;    float e = (s3*s2*s1)+(c1*c3);   float f = (c3*s2*s1)-(s3*c1);
        float g = -1*s2;    float h = s3*c2;                float j = c3*c2;

        float out_x = a*vecToRot.x + b*vecToRot.y + c*vecToRot.z;
        float out_y = d*vecToRot.x + e*vecToRot.y + f*vecToRot.z;
        float out_z = g*vecToRot.x + h*vecToRot.y + j*vecToRot.z;

        return new Vector3(out_x, out_y, out_z); 
    }
}
