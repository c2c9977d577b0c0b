/*
 * A container of PIDParamModel references for one set of control-loop parameters. The regions
 * group them into stabilize (acceleration limits, plus angle and rate loops for pitch, roll and
 * yaw), location, speed and throttle. Each property is a plain get/set over a private field, with
 * no change notification and no validation. Nothing in the class creates the models, so every
 * entry stays null until a caller assigns it. A caller must therefore fill the properties before
 * reading them, and must expect null for any it skipped.
 */
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// Every field and property declared here is typed PIDParamModel. Code that treats the set
    /// generically by type sees all of the class's own entries and no other kind.
    /// </summary>
    public class NewPIDParams : PIDParamsBase
    {
        #region StabilizeParams

        #region AcceltionParams

        /// <summary>
        /// These three hold one acceleration maximum each, for the pitch, roll and yaw axes. No
        /// field has an initializer, so all of them start as null.
        /// </summary>
        private PIDParamModel _ATC_ACCEL_P_MAX;

        private PIDParamModel _ATC_ACCEL_R_MAX;

        private PIDParamModel _ATC_ACCEL_Y_MAX;

        #endregion AcceltionParams

        /// <summary>
        /// The angle-loop fields come in five per axis (D, FILT, I, IMAX, P) for pitch, roll and
        /// yaw. Declaration order differs between the axes, but access is always by name, so the
        /// order has no effect.
        /// </summary>
        private PIDParamModel _ATC_ANG_PIT_D;

        private PIDParamModel _ATC_ANG_PIT_FILT;

        private PIDParamModel _ATC_ANG_PIT_I;

        private PIDParamModel _ATC_ANG_PIT_IMAX;

        private PIDParamModel _ATC_ANG_PIT_P;

        private PIDParamModel _ATC_ANG_RLL_D;

        private PIDParamModel _ATC_ANG_RLL_I;

        private PIDParamModel _ATC_ANG_RLL_P;
        private PIDParamModel _ATC_ANG_RLL_IMAX;
        private PIDParamModel _ATC_ANG_RLL_FILT;
        private PIDParamModel _ATC_ANG_YAW_D;

        private PIDParamModel _ATC_ANG_YAW_I;

        private PIDParamModel _ATC_ANG_YAW_P;
        private PIDParamModel _ATC_ANG_YAW_IMAX;
        private PIDParamModel _ATC_ANG_YAW_FILT;
        /// <summary>
        /// This single entry sits with the angle fields but belongs to no axis. It is stored in the
        /// same model type as the gains around it.
        /// </summary>
        private PIDParamModel _ATC_ANGLE_BOOST;

        /// <summary>
        /// The rate-loop fields repeat the angle layout: P, I, D, IMAX and FILT for each of pitch,
        /// roll and yaw.
        /// </summary>
        private PIDParamModel _ATC_RAT_PIT_D;

        private PIDParamModel _ATC_RAT_PIT_I;

        private PIDParamModel _ATC_RAT_PIT_P;
        private PIDParamModel _ATC_RAT_PIT_IMAX;
        private PIDParamModel _ATC_RAT_PIT_FILT;
        private PIDParamModel _ATC_RAT_RLL_P;

        private PIDParamModel _ATC_RAT_RLL_I;

        private PIDParamModel _ATC_RAT_RLL_D;
        private PIDParamModel _ATC_RAT_RLL_IMAX;
        private PIDParamModel _ATC_RAT_RLL_FILT;
        private PIDParamModel _ATC_RAT_YAW_P;

        private PIDParamModel _ATC_RAT_YAW_I;

        private PIDParamModel _ATC_RAT_YAW_D;
        private PIDParamModel _ATC_RAT_YAW_IMAX;
        private PIDParamModel _ATC_RAT_YAW_FILT;
        /// <summary>
        /// This entry also uses PIDParamModel. No field in the class has a scalar type of its own.
        /// </summary>
        private PIDParamModel _ATC_RATE_FF_ENAB;

        #endregion StabilizeParams

        #region LocationParams

        /// <summary>
        /// The location group holds only proportional terms: one for the horizontal XY plane and
        /// one for Z.
        /// </summary>
        private PIDParamModel _POS_XY_P;

        private PIDParamModel _POS_Z_P;

        #endregion LocationParams

        #region SpeedParams

        /// <summary>
        /// In the speed group, XY has P, I, IMAX and a filter entry, while Z has only a P entry.
        /// </summary>
        private PIDParamModel _VEL_XY_P;

        private PIDParamModel _VEL_XY_I;
        private PIDParamModel _VEL_XY_IMAX;

        private PIDParamModel _VEL_Z_P;
        private PIDParamModel _VEL_XY_FILT_HZ;

        #endregion SpeedParams

        #region ThrottleParams

        /// <summary>
        /// The throttle group covers the Z axis alone, with P, I, filter and IMAX entries.
        /// </summary>
        private PIDParamModel _ACCEL_Z_P;

        private PIDParamModel _ACCEL_Z_I;
        private PIDParamModel _ACCEL_Z_FILT;
        private PIDParamModel _ACCEL_Z_IMAX;

        #endregion ThrottleParams

        #region StabilizeParams

        #region AccelerateParams

        /// <summary>
        /// Each getter returns its field and each setter overwrites it. The setter makes no
        /// equality check and raises no PropertyChanged, so a binding on the property is not told
        /// when a new model instance is assigned.
        /// </summary>
        public PIDParamModel ATC_ACCEL_P_MAX
        {
            get
            {
                return _ATC_ACCEL_P_MAX;
            }

            set
            {
                _ATC_ACCEL_P_MAX = value;
            }
        }

        /// <summary>
        /// Assigning null here is accepted and simply clears the entry.
        /// </summary>
        public PIDParamModel ATC_ACCEL_R_MAX
        {
            get
            {
                return _ATC_ACCEL_R_MAX;
            }

            set
            {
                _ATC_ACCEL_R_MAX = value;
            }
        }

        /// <summary>
        /// Only the reference is stored. Any code still holding the old object keeps reading that
        /// old instance after a replacement.
        /// </summary>
        public PIDParamModel ATC_ACCEL_Y_MAX
        {
            get
            {
                return _ATC_ACCEL_Y_MAX;
            }

            set
            {
                _ATC_ACCEL_Y_MAX = value;
            }
        }

        #endregion AccelerateParams

        /// <summary>
        /// The angle-loop properties follow, in the same pass-through pattern. Their names carry
        /// the axis and term, and nothing in the class maps them to any other key.
        /// </summary>
        public PIDParamModel ATC_ANG_PIT_D
        {
            get
            {
                return _ATC_ANG_PIT_D;
            }

            set
            {
                _ATC_ANG_PIT_D = value;
            }
        }

        public PIDParamModel ATC_ANG_PIT_FILT
        {
            get
            {
                return _ATC_ANG_PIT_FILT;
            }

            set
            {
                _ATC_ANG_PIT_FILT = value;
            }
        }

        public PIDParamModel ATC_ANG_PIT_I
        {
            get
            {
                return _ATC_ANG_PIT_I;
            }

            set
            {
                _ATC_ANG_PIT_I = value;
            }
        }

        public PIDParamModel ATC_ANG_PIT_IMAX
        {
            get
            {
                return _ATC_ANG_PIT_IMAX;
            }

            set
            {
                _ATC_ANG_PIT_IMAX = value;
            }
        }

        public PIDParamModel ATC_ANG_PIT_P
        {
            get
            {
                return _ATC_ANG_PIT_P;
            }

            set
            {
                _ATC_ANG_PIT_P = value;
            }
        }

        /// <summary>
        /// The roll angle properties mirror the pitch ones one for one. Replacing one of them
        /// leaves the other axes untouched.
        /// </summary>
        public PIDParamModel ATC_ANG_RLL_D
        {
            get
            {
                return _ATC_ANG_RLL_D;
            }

            set
            {
                _ATC_ANG_RLL_D = value;
            }
        }

        public PIDParamModel ATC_ANG_RLL_I
        {
            get
            {
                return _ATC_ANG_RLL_I;
            }

            set
            {
                _ATC_ANG_RLL_I = value;
            }
        }

        public PIDParamModel ATC_ANG_RLL_P
        {
            get
            {
                return _ATC_ANG_RLL_P;
            }

            set
            {
                _ATC_ANG_RLL_P = value;
            }
        }

        public PIDParamModel ATC_ANG_RLL_IMAX
        {
            get
            {
                return _ATC_ANG_RLL_IMAX;
            }

            set
            {
                _ATC_ANG_RLL_IMAX = value;
            }
        }

        public PIDParamModel ATC_ANG_RLL_FILT
        {
            get
            {
                return _ATC_ANG_RLL_FILT;
            }

            set
            {
                _ATC_ANG_RLL_FILT = value;
            }
        }

        /// <summary>
        /// The yaw angle properties finish the per-axis angle set. Each is independent, and no
        /// property reads or adjusts another.
        /// </summary>
        public PIDParamModel ATC_ANG_YAW_D
        {
            get
            {
                return _ATC_ANG_YAW_D;
            }

            set
            {
                _ATC_ANG_YAW_D = value;
            }
        }

        public PIDParamModel ATC_ANG_YAW_I
        {
            get
            {
                return _ATC_ANG_YAW_I;
            }

            set
            {
                _ATC_ANG_YAW_I = value;
            }
        }

        public PIDParamModel ATC_ANG_YAW_P
        {
            get
            {
                return _ATC_ANG_YAW_P;
            }

            set
            {
                _ATC_ANG_YAW_P = value;
            }
        }

        public PIDParamModel ATC_ANG_YAW_IMAX
        {
            get
            {
                return _ATC_ANG_YAW_IMAX;
            }

            set
            {
                _ATC_ANG_YAW_IMAX = value;
            }
        }

        public PIDParamModel ATC_ANG_YAW_FILT
        {
            get
            {
                return _ATC_ANG_YAW_FILT;
            }

            set
            {
                _ATC_ANG_YAW_FILT = value;
            }
        }

        /// <summary>
        /// The property for the single non-axis angle entry is held apart from the per-axis gains.
        /// </summary>
        public PIDParamModel ATC_ANGLE_BOOST
        {
            get
            {
                return _ATC_ANGLE_BOOST;
            }

            set
            {
                _ATC_ANGLE_BOOST = value;
            }
        }

        /// <summary>
        /// The rate-loop properties start here, with the pitch axis. Their getters and setters
        /// behave exactly like the angle ones above.
        /// </summary>
        public PIDParamModel ATC_RAT_PIT_D
        {
            get
            {
                return _ATC_RAT_PIT_D;
            }

            set
            {
                _ATC_RAT_PIT_D = value;
            }
        }

        public PIDParamModel ATC_RAT_PIT_I
        {
            get
            {
                return _ATC_RAT_PIT_I;
            }

            set
            {
                _ATC_RAT_PIT_I = value;
            }
        }

        public PIDParamModel ATC_RAT_PIT_P
        {
            get
            {
                return _ATC_RAT_PIT_P;
            }

            set
            {
                _ATC_RAT_PIT_P = value;
            }
        }

        public PIDParamModel ATC_RAT_PIT_IMAX
        {
            get
            {
                return _ATC_RAT_PIT_IMAX;
            }

            set
            {
                _ATC_RAT_PIT_IMAX = value;
            }
        }

        public PIDParamModel ATC_RAT_PIT_FILT
        {
            get
            {
                return _ATC_RAT_PIT_FILT;
            }

            set
            {
                _ATC_RAT_PIT_FILT = value;
            }
        }

        /// <summary>
        /// The roll rate properties come next. A reassignment affects only the field it names.
        /// </summary>
        public PIDParamModel ATC_RAT_RLL_P
        {
            get
            {
                return _ATC_RAT_RLL_P;
            }

            set
            {
                _ATC_RAT_RLL_P = value;
            }
        }

        public PIDParamModel ATC_RAT_RLL_I
        {
            get
            {
                return _ATC_RAT_RLL_I;
            }

            set
            {
                _ATC_RAT_RLL_I = value;
            }
        }

        public PIDParamModel ATC_RAT_RLL_D
        {
            get
            {
                return _ATC_RAT_RLL_D;
            }

            set
            {
                _ATC_RAT_RLL_D = value;
            }
        }

        public PIDParamModel ATC_RAT_RLL_IMAX
        {
            get
            {
                return _ATC_RAT_RLL_IMAX;
            }

            set
            {
                _ATC_RAT_RLL_IMAX = value;
            }
        }

        public PIDParamModel ATC_RAT_RLL_FILT
        {
            get
            {
                return _ATC_RAT_RLL_FILT;
            }

            set
            {
                _ATC_RAT_RLL_FILT = value;
            }
        }

        /// <summary>
        /// The yaw rate properties complete the rate group.
        /// </summary>
        public PIDParamModel ATC_RAT_YAW_P
        {
            get
            {
                return _ATC_RAT_YAW_P;
            }

            set
            {
                _ATC_RAT_YAW_P = value;
            }
        }

        public PIDParamModel ATC_RAT_YAW_I
        {
            get
            {
                return _ATC_RAT_YAW_I;
            }

            set
            {
                _ATC_RAT_YAW_I = value;
            }
        }

        public PIDParamModel ATC_RAT_YAW_D
        {
            get
            {
                return _ATC_RAT_YAW_D;
            }

            set
            {
                _ATC_RAT_YAW_D = value;
            }
        }

        public PIDParamModel ATC_RAT_YAW_IMAX
        {
            get
            {
                return _ATC_RAT_YAW_IMAX;
            }

            set
            {
                _ATC_RAT_YAW_IMAX = value;
            }
        }

        public PIDParamModel ATC_RAT_YAW_FILT
        {
            get
            {
                return _ATC_RAT_YAW_FILT;
            }

            set
            {
                _ATC_RAT_YAW_FILT = value;
            }
        }

        /// <summary>
        /// The last stabilize entry can also be null until set, like every other property here.
        /// </summary>
        public PIDParamModel ATC_RATE_FF_ENAB
        {
            get
            {
                return _ATC_RATE_FF_ENAB;
            }

            set
            {
                _ATC_RATE_FF_ENAB = value;
            }
        }

        #endregion StabilizeParams

        #region LocationParams

        /// <summary>
        /// The location properties expose the two P entries. Renaming one changes any name that is
        /// obtained from it by reflection.
        /// </summary>
        public PIDParamModel POS_XY_P
        {
            get
            {
                return _POS_XY_P;
            }

            set
            {
                _POS_XY_P = value;
            }
        }

        public PIDParamModel POS_Z_P
        {
            get
            {
                return _POS_Z_P;
            }

            set
            {
                _POS_Z_P = value;
            }
        }

        #endregion LocationParams

        #region SpeedParams

        /// <summary>
        /// The speed properties follow the backing fields one to one, with no shared or derived
        /// values between them.
        /// </summary>
        public PIDParamModel VEL_XY_P
        {
            get
            {
                return _VEL_XY_P;
            }

            set
            {
                _VEL_XY_P = value;
            }
        }

        public PIDParamModel VEL_XY_I
        {
            get
            {
                return _VEL_XY_I;
            }

            set
            {
                _VEL_XY_I = value;
            }
        }

        public PIDParamModel VEL_XY_IMAX
        {
            get
            {
                return _VEL_XY_IMAX;
            }

            set
            {
                _VEL_XY_IMAX = value;
            }
        }

        public PIDParamModel VEL_Z_P
        {
            get
            {
                return _VEL_Z_P;
            }

            set
            {
                _VEL_Z_P = value;
            }
        }

        public PIDParamModel VEL_XY_FILT_HZ
        {
            get
            {
                return _VEL_XY_FILT_HZ;
            }

            set
            {
                _VEL_XY_FILT_HZ = value;
            }
        }

        #endregion SpeedParams

        #region ThrottleParams

        /// <summary>
        /// The throttle properties form the last group, and like every other property they are read
        /// and written without any checks.
        /// </summary>
        public PIDParamModel ACCEL_Z_P
        {
            get
            {
                return _ACCEL_Z_P;
            }

            set
            {
                _ACCEL_Z_P = value;
            }
        }

        public PIDParamModel ACCEL_Z_I
        {
            get
            {
                return _ACCEL_Z_I;
            }

            set
            {
                _ACCEL_Z_I = value;
            }
        }

        public PIDParamModel ACCEL_Z_FILT
        {
            get
            {
                return _ACCEL_Z_FILT;
            }

            set
            {
                _ACCEL_Z_FILT = value;
            }
        }

        public PIDParamModel ACCEL_Z_IMAX
        {
            get
            {
                return _ACCEL_Z_IMAX;
            }

            set
            {
                _ACCEL_Z_IMAX = value;
            }
        }

        #endregion ThrottleParams
    }
}
