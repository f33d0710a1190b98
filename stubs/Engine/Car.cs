// Stand-in for Unity Standard Assets' car (UnityStandardAssets.Vehicles.Car): the members the game's
// scripts use, with plain kinematics in Move and no physics.
using System;
using System.Globalization;
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public enum CarDriveType { FrontWheelDrive, RearWheelDrive, FourWheelDrive }
    public enum SpeedType { MPH, KPH }

    public class WheelEffects : MonoBehaviour
    {
        public bool skidding { get; set; }
    }

    public class CarController : MonoBehaviour
    {
        public CarDriveType m_CarDriveType = CarDriveType.FourWheelDrive;
        public SpeedType m_SpeedType = SpeedType.KPH;
        public float m_FullTorqueOverAllWheels = 2500f;
        public float m_Topspeed = 200f;
        public float m_MaximumSteerAngle = 25f;
        public float m_AngularGrip = 1f;
        public float m_BrakeTorque = 20000f;
        public float m_TractionControl;
        public float m_SteerHelper;
        public int m_GearNum;
        public WheelCollider[] m_WheelColliders = new WheelCollider[4];
        public WheelEffects[] m_WheelEffects = new WheelEffects[4];
        public bool stopMove;

        public float CurrentSpeed { get; private set; }
        public float CurrentSteerAngle { get; private set; }

        /// <summary>Drive type, speed type, max torque, max speed, max steer angle, angular grip.</summary>
        public void setCustomData(string[] data)
        {
            switch (data[0])
            {
                case "FRONT": m_CarDriveType = CarDriveType.FrontWheelDrive; break;
                case "BACK": m_CarDriveType = CarDriveType.RearWheelDrive; break;
                case "BOTH": m_CarDriveType = CarDriveType.FourWheelDrive; break;
            }
            m_SpeedType = data[1] == "MPH" ? SpeedType.MPH : SpeedType.KPH;
            m_FullTorqueOverAllWheels = float.Parse(data[2], CultureInfo.InvariantCulture);
            m_Topspeed = float.Parse(data[3], CultureInfo.InvariantCulture);
            m_MaximumSteerAngle = float.Parse(data[4], CultureInfo.InvariantCulture);
            m_AngularGrip = float.Parse(data[5], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets CurrentSpeed directly, easing toward accel times m_Topspeed, and slides the
        /// transform forward by it; the Standard Assets CarController instead applies motor and
        /// brake torque to its wheel colliders and reads its speed from the rigidbody.
        /// </summary>
        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            if (stopMove) { CurrentSpeed = 0; return; }
            steering = Mathf.Clamp(steering, -1, 1);
            accel = Mathf.Clamp01(accel);
            bool braking = footbrake > 0 || handbrake > 0;
            CurrentSteerAngle = steering * m_MaximumSteerAngle;
            float torque = braking ? m_BrakeTorque : 0f;
            foreach (WheelCollider w in m_WheelColliders)
                if (w != null) w.brakeTorque = torque;
            float target = braking ? 0f : accel * m_Topspeed;
            CurrentSpeed = Mathf.MoveTowards(CurrentSpeed, target, (braking ? m_Topspeed : m_FullTorqueOverAllWheels / 50f) * Time.deltaTime);
            m_GearNum = Math.Min(4, (int)(CurrentSpeed / m_Topspeed * 5f));
            foreach (WheelCollider w in m_WheelColliders)
                if (w != null) w.rpm = CurrentSpeed / 3.6f / 0.35f * 60f / (2f * (float)Math.PI);
            float metres = (m_SpeedType == SpeedType.KPH ? CurrentSpeed / 3.6f : CurrentSpeed * 0.44704f) * Time.deltaTime;
            transform.Translate(Vector3.forward * metres);
        }
    }

    /// <summary>
    /// Empty here; the Standard Assets CarUserControl reads the input axes and drives the car
    /// through Move.
    /// </summary>
    public class CarUserControl : MonoBehaviour { }

    public class CarAIControl : MonoBehaviour
    {
        public bool canMove;
    }

    public class CarAudio : MonoBehaviour { }
}
