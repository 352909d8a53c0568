/*
 * Converts between pixel positions on a flat screen and directions on the unit celestial sphere,
 * for orthographic, gnomonic and stereographic projections. Qrot rotates J2000 vectors into a view
 * frame whose +Z axis points at the screen center. SphereToScreen and ScreenToSphere then map
 * between that frame and pixels using Center, PixelsPerRadian and FlipScreenX. The J2000 and
 * Theta/Phi methods wrap these with Theta = π/2 - Dec and Phi = -RA. SetScreen must be called
 * before any conversion, because PixelsPerRadian starts at zero and is a divisor in
 * ScreenToSphere.
 */
using System;
using ValleRa;
using Quaternion = ValleRa.QLib.Quaternion;
using Vect2 = ValleRa.MathLib.Vect2;
using Vect3 = ValleRa.MathLib.Vect3;

namespace TalviRen.Maths
{
    // A class to represent the projection from the celestial sphere to a flat plane
    // It allows converting between coordinates in one or the other (or both, or potentially neither, in some cases)
    public class SphericalProjection
    {
        /// <summary>
        /// Scale from plane coordinates to pixels. One plane unit equals one radian of sky only
        /// near the center, since each projection maps angle to distance differently.
        /// </summary>
        public double PixelsPerRadian;
        /// <summary>
        /// Rotation from J2000 into the view frame: XtoScreen applies it, and ScreenToX applies its
        /// conjugate to go back.
        /// </summary>
        public Quaternion Qrot;
        public SphericalProjectionType ProjectionType;
        public Vect2 Center = new Vect2();
        public bool FlipScreenX = false;

        public SphericalProjection(SphericalProjectionType projectionType)
        {
            ProjectionType = projectionType;

            Vect3 axis = new Vect3();
            axis = MathLib.Vect3Make(0.0, 0.0, 1.0);
            // A zero-angle rotation about Z, so the view frame starts equal to J2000 and the
            // screen center looks along +Z.
            Qrot = QLib.MakeRotationQuaternion(axis, 0.0);
        }

        public void SetScreen(Vect2 ScreenCenter, double PixPerRad)
        {
            Center = ScreenCenter;
            this.PixelsPerRadian = PixPerRad;
        }

        public void SetScreen(double Xcen, double YCen, double PixPerRad)
        {
            Vect2 vect2 = new Vect2();
            vect2.X = Xcen;
            vect2.Y = YCen;
            this.Center = vect2;
            this.PixelsPerRadian = PixPerRad;
        }

        /// <summary>
        /// For example, RA = π/2 and Dec = 0 give Theta = π/2 and Phi = -π/2, which SetProjection
        /// turns into Qrot.
        /// </summary>
        public void SetProjectionJ2000(double RARad2000, double DecRad2000, double Orientation)
        {
            double Theta = 0.0;
            double Phi = 0.0;
            Theta = (Math.PI / 2) - DecRad2000;
            Phi = -RARad2000;
            SetProjection(Theta, Phi, Orientation);
        }

        /// <summary>
        /// Builds Qrot from three axis rotations: π - Phi about +Z, Theta about +Y, and Orientation
        /// - π/2 about -Z. Theta and Phi place the center direction, and Orientation turns the
        /// image about it.
        /// </summary>
        public void SetProjection(double Theta, double Phi, double Orientation)
        {
            Vect3 axis = new Vect3();
            Quaternion Qphi = new Quaternion();
            Quaternion Qtheta = new Quaternion();
            Quaternion Qori = new Quaternion();

            axis = QLib.Make(0.0, 0.0, 1.0);
            Qphi = QLib.MakeRotationQuaternion(axis, (Math.PI) - Phi);

            axis = QLib.Make(0.0, 1.0, 0.0);
            Qtheta = QLib.MakeRotationQuaternion(axis, Theta);

            axis = QLib.Make(0.0, 0.0, -1.0);
            Qori = QLib.MakeRotationQuaternion(axis, Orientation - (Math.PI / 2));

            // Composed as Qori × (Qtheta × Qphi); quaternion products do not commute, so changing
            // the factor order changes the resulting rotation.
            Qrot = QLib.Multiply(Qtheta, Qphi);
            Qrot = QLib.Multiply(Qori, Qrot);
        }

        public void SetProjection(Quaternion Q)
        {
            Qrot = Q;
        }

        public Quaternion GetProjection()
        {
            return Qrot;
        }

        // Sets RARad2000, DecRad2000 to the RA/Dec of the point of the sky projected onto the center of the screen
        public void GetJ2000(out double RARad2000, out double DecRad2000)
        {
            ScreenToJ2000(Center, out RARad2000, out DecRad2000);
        }

        /// <summary>
        /// Finds the screen angle of decreasing Theta at the screen center. It steps a little
        /// toward smaller Theta from the point under the center, projects that point, and measures
        /// its pixel offset from Center.
        /// </summary>
        public double GetOrientation()
        {
            Vect2 S = new Vect2();
            double Theta = 0.0;
            double Phi = 0.0;
            double dTheta = 0.0;
            double X = 0.0;
            double Y = 0.0;
            bool Visible = false;

            dTheta = 1e-5;

            Visible = ScreenToThetaPhi(Center, out Theta, out Phi);
            Theta -= dTheta;

            S = ThetaPhiToScreen((Theta - dTheta), Phi, out Visible);

            X = S.X - Center.X;
            Y = S.Y - Center.Y;

            // Adds π/2 to Atan2 of the pixel offset, then passes the result through
            // MathLib.DeSpinPiToPi. A step straight up the screen (negative Y, zero X) gives Atan2
            // = -π/2 and an orientation of 0.
            double Orientation = Math.Atan2(Y, X) + (Math.PI / 2);
            MathLib.DeSpinPiToPi(ref Orientation);

            return Orientation;
        }

        // Converts screen coordinate (in pixels) into the corresponding 3D position on a unit sphere
        public Vect3 ScreenToSphere(Vect2 S, out bool Valid)
        {
            // The pixel offset from Center divided by PixelsPerRadian gives plane coordinates. Y
            // is negated so that plane +Y runs opposite to increasing pixel Y.
            Vect3 X = new Vect3();
            X.X = (S.X - Center.X) / PixelsPerRadian;
            X.Y = -(S.Y - Center.Y) / PixelsPerRadian;

            // FlipScreenX mirrors horizontally here and in SphereToScreen, so the two conversions
            // stay inverses of each other.
            if (FlipScreenX)
            {
                X.X = -X.X;
            }

            double Rsqr = (X.X * X.X) + (X.Y * X.Y);

            // Orthographic: only points inside the unit circle (r² < 1) lie on the visible
            // hemisphere, and Z = √(1 - r²) lifts them onto the sphere. Points outside return
            // Valid false without a Z being set.
            if (ProjectionType == SphericalProjectionType.Orthographic)
            {
                // Orthographic projection
                if (Rsqr >= 1.0)
                {
                    Valid = false;
                }
                else
                {
                    Valid = true;
                }
                if (Valid)
                {
                    X.Z = Math.Sqrt(1.0 - Rsqr);
                    MathLib.Normalize(ref X);
                }
                return X;
            }
            else if (ProjectionType == SphericalProjectionType.Gnomonic)
            {
                // Gnomonic projection
                // We always succeed now, since it is possible for the unit vector
                // from the center of the sphere through the point in the focal
                // plane to intersect the sphere twice.  We choose the one closest
                // to the center of the screen, which is what we should see.
                Valid = true;
                // Normalizing (x, y, 1) gives Z = 1/√(1 + r²) with x and y scaled by the same
                // factor, so every plane point is valid. For example, r² = 3 gives Z = 0.5.
                X.Z = Math.Sqrt(1.0 / (1.0 + Rsqr));
                X.X = X.X * X.Z;
                X.Y = X.Y * X.Z;
                MathLib.Normalize(ref X);
                return X;
            }
            else if (ProjectionType == SphericalProjectionType.Stereographic)
            {
                // Stereographic projection
                // There is only one point in the focal plane it can map to,
                // since the direction is defined as being away from the point of
                // contact of the focal plane with the surface of the sphere.
                Valid = true;
                // (x, y, 1 - r²/4) / (1 + r²/4) already has unit length. For example, r = 2 gives
                // Rtmp = 1, Z = 0 and halved x and y: a point 90° from the center.
                double Rtmp = 0.25 * Rsqr;
                X.Z = 1 - Rtmp;
                double Scale = 1 / (Rtmp + 1);
                X.X = X.X * Scale;
                X.Y = X.Y * Scale;
                X.Z = X.Z * Scale;
                MathLib.Normalize(ref X);
                return X;
            }
            else
            {
                throw new Exception("Unsupported projection type: " + ProjectionType.ToString());
            }
        }

        // Converts a screen coordinate (pixels) to a 3D J2000 position
        public Vect3 ScreenToX(Vect2 ScreenPos, out bool Valid)
        {
            // Only valid points are rotated back with the conjugate of Qrot; invalid ones are
            // returned still in the view frame.
            Vect3 X = ScreenToSphere(ScreenPos, out Valid);
            if (Valid)
            {
                X = QLib.RotateVQ(X, QLib.Conjugate(Qrot));
            }
            return X;
        }

        /// <summary>
        /// Turns Theta/Phi into a vector with ACT.ThetaPhiToX, then projects it with XtoScreen,
        /// including its visibility test.
        /// </summary>
        public Vect2 ThetaPhiToScreen(double Theta, double Phi, out bool Visible)
        {
            Vect3 R = ACT.ThetaPhiToX(Theta, Phi);
            return XtoScreen(R, out Visible);
        }

        public Vect2 J2000ToScreen(double RARad2000, double DecRad2000, out bool Visible)
        {
            double Theta = 0.0;
            double Phi = 0.0;
            Theta = (Math.PI / 2) - DecRad2000;
            Phi = -RARad2000;
            return ThetaPhiToScreen(Theta, Phi, out Visible);
        }

        /// <summary>
        /// Inverse of J2000ToScreen: RA = -Phi and Dec = π/2 - Theta. For an invalid screen point,
        /// Theta and Phi stay 0, which gives Dec = π/2, so callers should check the returned flag.
        /// </summary>
        public bool ScreenToJ2000(Vect2 ScreenPos, out double RARad2000, out double DecRad2000)
        {
            double Theta = 0.0;
            double Phi = 0.0;
            bool Valid = ScreenToThetaPhi(ScreenPos, out Theta, out Phi);
            RARad2000 = -Phi;
            DecRad2000 = (Math.PI / 2.0) - Theta;
            MathLib.DeSpin0To2Pi(ref RARad2000);
            return Valid;
        }

        /// <summary>
        /// Same conversion as the Vect2 overload, but takes the pixel coordinates as two numbers.
        /// </summary>
        public bool ScreenToJ2000(double X, double Y, out double RARad2000, out double DecRad2000)
        {
            Vect2 ScreenPos = new Vect2();
            ScreenPos.X = X;
            ScreenPos.Y = Y;
            bool Valid;
            double Theta, Phi;
            Valid = ScreenToThetaPhi(ScreenPos, out Theta, out Phi);
            RARad2000  = -Phi;
            DecRad2000 = (Math.PI / 2.0) - Theta;
            MathLib.DeSpin0To2Pi(ref RARad2000);
            return Valid;
        }

        public bool ScreenToThetaPhi(Vect2 ScreenPos, out double Theta, out double Phi)
        {
            Theta = 0.0;
            Phi = 0.0;
            Vect3 X = new Vect3();
            bool Valid;
            X = ScreenToX(ScreenPos, out Valid);
            // Theta and Phi are only written for valid points; otherwise both keep the 0.0 set
            // above.
            if (Valid)
            {
                ACT.XtoThetaPhi(X, 1, ref Theta, ref Phi);
            }
            return Valid;
        }

        /// <summary>
        /// Maps a view-frame vector to pixels without any visibility test; XtoScreen decides
        /// visibility from the same vector.
        /// </summary>
        public Vect2 SphereToScreen(Vect3 V)
        {
            Vect2 S = new Vect2();

            if (FlipScreenX)
            {
                V.X = -V.X;
            }
            if (ProjectionType == SphericalProjectionType.Orthographic)
            {
                // Orthographic keeps X and Y unchanged, which is the inverse of lifting by Z = √(1
                // - r²) in ScreenToSphere.
                S.X = Center.X + (V.X * PixelsPerRadian);
                S.Y = Center.Y - (V.Y * PixelsPerRadian);
            }
            else if (ProjectionType == SphericalProjectionType.Gnomonic)
            {
                // Divides by |Z| to reach the tangent plane at Z = 1. The 1e-20 floor keeps points
                // at Z = 0 finite, and the absolute value means points behind the viewer project
                // by their X and Y signs.
                double Denominator = Math.Abs(V.Z);
                if (Denominator < 1e-20)
                {
                    Denominator = 1e-20;
                }
                S.X = Center.X + (V.X * PixelsPerRadian / Denominator);
                S.Y = Center.Y - (V.Y * PixelsPerRadian / Denominator);
            }
            else if (ProjectionType == SphericalProjectionType.Stereographic)
            {
                // Dividing by (1 + Z)/2 inverts the scaling in ScreenToSphere, so a point with Z =
                // 0 has its X and Y doubled. The floor applies near Z = -1, the direction opposite
                // the center.
                double Denominator = Math.Abs(1 + V.Z) / 2;
                if (Denominator < 1e-20)
                {
                    Denominator = 1e-20;
                }
                S.X = Center.X + (V.X * PixelsPerRadian / Denominator);
                S.Y = Center.Y - (V.Y * PixelsPerRadian / Denominator);
            }
            else
            {
                throw new System.InvalidOperationException("Unknown projection type: " + ProjectionType.ToString());
            }
            return S;
        }

        // Converts a 3D J2000 position to a point on the screen in pixels
        // References: https://en.wikipedia.org/wiki/Map_projection#Perspective
        // https://en.wikipedia.org/wiki/Stereographic_projection
        // https://en.wikipedia.org/wiki/Gnomonic_projection
        public Vect2 XtoScreen(Vect3 R, out bool Visible)
        {
            Vect3 V = new Vect3();
            // Rotates into the view frame before projecting; the screen position is returned even
            // when Visible is false.
            V = QLib.RotateVQ(R, Qrot);
            Vect2 S = SphereToScreen(V);
            switch (this.ProjectionType)
            {
                case (SphericalProjectionType.Orthographic):
                case (SphericalProjectionType.Gnomonic):
                    // Orthographic and gnomonic show only the hemisphere facing the viewer (Z >
                    // 0), while stereographic shows every direction except the exact opposite of
                    // the center.
                    Visible = V.Z > 0.0;
                    break;
                case (SphericalProjectionType.Stereographic):
                    Visible = V.Z > -1.0;
                    break;
                default:
                    throw new InvalidOperationException(
                        "Unsupported projection type: " + ProjectionType.ToString()
                    );
            }

            return S;
        }
    }
}
