using System;
using System.Linq;
using ValleRa;

namespace TalviRen.Maths
{
    /// <summary>
    /// Generates quintic splines subject to constraints on peak torque,
    /// velocity, acceleration.
    /// </summary>
    public class QuinticTrajectoryGenerator
    {
        /// <summary>
        /// Calculates quintic coefficients.
        /// </summary>
        /// <param name="Interval">Total distance to cover.</param>
        /// <param name="P0">Current position.</param>
        /// <param name="V0">Current velocity.</param>
        /// <param name="A0">Current acceleration.</param>
        /// <param name="Pf">Desired final position.</param>
        /// <param name="Vf">Desired final velocity.</param>
        /// <returns></returns>
        public double[] CalcQuinticCoefs(double Interval, double P0, double V0, double A0, double Pf, double Vf){
            double a,b,c,d,e;
            double[,] matrix= new double[4,4];
            double[] vector= new double[4];
            bool result;
            double[] answer=new double[6];

            // Time runs from -Interval at the start to 0 at the end. Expanding about the end fixes
            // C[0], C[1] and C[2] directly as end position, end velocity and zero end
            // acceleration.
            e=-Interval;
            answer[0]=Pf;
            answer[1]=Vf;
            answer[2]=0;
            
            a=e*e;
            b=a*e;
            c=b*e;
            d=c*e;
            // Rows state position, velocity and acceleration at the start t = e in terms of C[3],
            // C[4] and C[5]. Row and column 0 are left unused.
            matrix[1,1]=b;   matrix[1,2]=c;    matrix[1,3]=d;
            matrix[2,1]=3*a; matrix[2,2]=4*b;  matrix[2,3]=5*c;
            matrix[3,1]=6*e; matrix[3,2]=12*a; matrix[3,3]=20*b;
            // Right-hand sides move the already-known end terms across, e.g. P0 - (Pf + Vf * e).
            vector[1]=P0-(answer[1]*e+answer[0]);
            vector[2]=V0-answer[1];
            vector[3]=A0;
            result=MathLib.MatrixInversion(ref matrix,ref vector,3);
            // The solution for C[3]..C[5] is read back from vector after the call.
            answer[3]=vector[1];
            answer[4]=vector[2];
            answer[5]=vector[3];
            
            return answer;
        }
 
        /// <summary>
        /// Adjusts the interval required such that the constraints are satisfied.
        /// </summary>
        /// <param name="Vmax">The maximum velocity.</param>
        /// <param name="Amax">The maximum acceleration.</param>
        /// <param name="Jmax">The maximum jerk.</param>
        /// <param name="P0">The initial position.</param>
        /// <param name="V0">The initial velocity.</param>
        /// <param name="A0">The initial acceleration.</param>
        /// <param name="Pf">The desired final position.</param>
        /// <param name="Vf">The desired final velocity.</param>
        /// <param name="Interval">The interval of time.</param>
        public void FindMinTime(double Vmax, double Amax, double Jmax, double P0,
            double V0, double A0, double Pf, double Vf, ref double Interval)
        {
            double MaxJerk, MaxAccel, MaxVel, BestTime;
            double[] Coefs;
            
            Coefs=CalcQuinticCoefs(Interval,P0,V0,A0,Pf,Vf);
            MaxJerk=GetMaxJerk(Coefs,Interval);
            MaxAccel=GetMaxAcc(Coefs,Interval);
            MaxVel=GetMaxVel(Coefs,Interval);
            // Treats the move as a fixed shape stretched in time: a stretch factor k divides
            // velocity by k, acceleration by k^2 and jerk by k^3. The largest needed factor wins,
            // and 0.333333 approximates one third. Example: jerk at 8 times Jmax needs k = 2.
            BestTime=Math.Pow(MaxJerk/Jmax,0.333333);
            BestTime=Math.Max(BestTime,Math.Sqrt(MaxAccel/Amax));
            BestTime=Math.Max(BestTime,MaxVel/Vmax);
            // A factor below 1 shortens Interval when every limit has slack.
            Interval=BestTime*Interval;
        }

        /// <summary>
        /// Calculates the maximum jerk for this spline.
        /// </summary>
        /// <param name="C">The quintic coefficients.</param>
        /// <param name="Interval">The time interval being spanned by the spline.</param>
        /// <returns>The max jerk for this spline.</returns>
        public double GetMaxJerk(double[] C, double Interval)
        {
            double BestAnswer,A,B,C1,C2,T;
            
            T=-Interval;
            // Jerk is quadratic in t, so its peak magnitude is at the vertex or at an end. C1 is
            // the vertex value, B the value at t = 0, and C2 the value at t = -Interval. With C[5]
            // zero, or the vertex outside the interval, C1 is 0.
            if (C[5]!=0.0 ) {
                A=-24*C[4]/(120*C[5]);
                C1=(A<=0.0 && A>=T) ? 60*C[5]*A*A+24*C[4]*A+6*C[3] : 0.0;
            }
            else C1=0.0;
            B=6*C[3];
            C2=60*C[5]*T*T+24*C[4]*T+6*C[3];
            BestAnswer=Math.Max(Math.Abs(C1),Math.Abs(B));
            BestAnswer=Math.Max(BestAnswer,Math.Abs(C2));
            return BestAnswer;
        }

        /// <summary>
        /// Calculates the maximum acceleration for the quitic spline.
        /// </summary>
        /// <param name="C">The quintic coefficients.</param>
        /// <param name="Interval">The time interval being spanned by the spline.</param>
        /// <returns>The max acceleration for this spline.</returns>
        public double GetMaxAcc(double[] C, double Interval)
        {
            double T, C1, A, B;
            double MaxAccA=0.0,MaxAccB=0.0;
            
            T=-Interval;
            // Discriminant for the turning points of acceleration (jerk = 0). If it is negative
            // there are none and the result is 0.
            C1=576*C[4]*C[4]-1440*C[3]*C[5];

            if ( C1>=0.0 ) {
                C1=Math.Sqrt(C1);
                A=-C[4]/(5*C[5])+C1/(120*C[5]);
                double A2=A*A;
                double A3=A2*A;
                B=-C[4]/(5*C[5])-C1/(120*C[5]);
                double B2=B*B;
                double B3=B2*B;
                // Only turning points inside [-Interval, 0] count; the end values are not
                // evaluated here.
                if ( A<=0.0 && A>=T ) MaxAccA=20*C[5]*A3+12*C[4]*A2+6*C[3]*A+2*C[2];
                if ( B<=0.0 && B>=T ) MaxAccB=20*C[5]*B3+12*C[4]*B2+6*C[3]*B+2*C[2];
            }

            return Math.Max(Math.Abs(MaxAccA),Math.Abs(MaxAccB));
        }

        /// <summary>
        /// Calculcates the maximum velocity for this spline.
        /// </summary>
        /// <param name="C">The quintic coefficients.</param>
        /// <param name="Interval">The time interval being spanned by the spline.</param>
        /// <returns>The max velocity for this spline.</returns>
        public double GetMaxVel(double[] C, double Interval)
        {
            double MaxVelA=0.0,MaxVelB=0.0;
            double C1, A, B;
            
            // Relies on C[2] being 0, as CalcQuinticCoefs sets it. Acceleration is then t times a
            // quadratic, and A and B are that quadratic's roots.
            C1=144*C[4]*C[4]-480*C[5]*C[3];
            if ( C1>=0.0 ) {
                C1=Math.Sqrt(C1);
                A=-12*C[4]/(40*C[5])+C1/(40*C[5]);
                B=-12*C[4]/(40*C[5])-C1/(40*C[5]);
                if ( A<=0.0 && A>=-Interval ) {
                    double A2=A*A;
                    double A3=A2*A;
                    double A4=A3*A;
                    MaxVelA=5*C[5]*A4+4*C[4]*A3+3*C[3]*A2+C[1];
                }

                if ( B<=0 && B>=-Interval ) {
                    double B2=B*B;
                    double B3=B2*B;
                    double B4=B3*B;
                    MaxVelB=5*C[5]*B4+4*C[4]*B3+3*C[3]*B2+C[1];
                }
            }

            return Math.Max(Math.Abs(MaxVelA),Math.Abs(MaxVelB));
        }                                                                                         

        /// <summary>
        /// Evaluates the quintic.
        /// </summary>
        /// <param name="C">The quintic coefficients.</param>
        /// <param name="T">The value at which to evaluate the quintic.</param>
        /// <returns></returns>
        public double Quintic(double[] C,double T){
            // Horner form; T is expected between -Interval and 0.
            return C[0]+T*(C[1]+T*(C[2]+T*(C[3]+T*(C[4]+T*C[5]))));
        }

        /// <summary>
        /// Evaluates the quartic representing the velocity.
        /// </summary>
        /// <param name="C">The quintic coefficients.</param>
        /// <param name="T">Evaluate the quartic at this value.</param>
        /// <returns>The value of the quartic.</returns>
        public double QuinticVelocity(double[] C, double T)
        {
            // First derivative of Quintic, in Horner form.
            return C[1]+T*(2*C[2]+T*(3*C[3]+T*(4*C[4]+T*5*C[5])));
        }

        /// <summary>
        /// Evaluates the cubic representing the acceleration.
        /// </summary>
        /// <param name="C">The quintic coefficients.</param>
        /// <param name="T">the value at which to evalaute the cubic.</param>
        /// <returns>The value of the cubic at the given point.</returns>
        public double QuinticAcceleration(double[] C, double T)
        {
            return 2*C[2]+T*(6*C[3]+T*(12*C[4]+T*20*C[5]));
        }

        /// <summary>
        /// Evaluates the quadratic representing the jerk.
        /// </summary>
        /// <param name="C">The quintic coefficients.</param>
        /// <param name="T">The value at which to evaluate the quadratic</param>
        /// <returns></returns>
        public double QuinticJerk(double[] C, double T)
        {
            return 6*C[3]+T*(24*C[4]+T*60*C[5]);
        }

        /// <summary>
        /// Evaluates a cubic.
        /// </summary>
        /// <param name="a">The third order coefficient.</param>
        /// <param name="b">The second order coefficient.</param>
        /// <param name="c">The first order coefficient.</param>
        /// <param name="d">The zero order coefficient.</param>
        /// <param name="T">The value at which to evaluate the cubic.</param>
        /// <returns></returns>
        public double Cubic(double a,double b,double c,double d,double T){
            return d+T*(c+T*(b+T*a));
        }
    }    
}
