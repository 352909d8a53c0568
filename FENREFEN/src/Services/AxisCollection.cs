/*
 * Stores motion controller axes by AxisRole and also by an integer legacy index, which a second
 * dictionary turns into a role before the axis lookup. AddAxis writes both maps and ClearAxes
 * empties both, each then recomputing Length. The group properties read roles in the fixed order
 * of the AxisRoleGroups arrays and yield only the roles that were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENREFEN.Services
{
    static class AxisRoleGroups
    {
        public static readonly AxisRole[] MountAxes = new AxisRole[] { AxisRole.MountAxis0, AxisRole.MountAxis1 };

        public static readonly AxisRole[] RotatorAxes = new AxisRole[] { AxisRole.Rotator1, AxisRole.Rotator2, AxisRole.Rotator3, AxisRole.Rotator4 };

        public static readonly AxisRole[] FocuserAxes = new AxisRole[] { AxisRole.Focuser1, AxisRole.Focuser2, AxisRole.Focuser3, AxisRole.Focuser4 };
        
        public static readonly AxisRole[] DomeAxes = new AxisRole[] { AxisRole.DomeRotation, AxisRole.DomeShutter, AxisRole.DomeWindow };
    }

    class AxisCollection<T> : IAxisCollection<T>
        where T : MotionControllerAxis
    {
        protected Dictionary<int, AxisRole> _indexToRole { get;  } = new Dictionary<int, AxisRole>();
        protected Dictionary<AxisRole, T> _axes = new Dictionary<AxisRole, T>();

        #region IAxisCollection<T> implementation

        /// <summary>
        /// Two lookups, index to role and then role to axis; a missing index or role throws
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public T this[int i]
        {
            get
            {
                return _axes[_indexToRole[i]];
            }
        }

        public T this[AxisRole role]
        {
            get
            {
                return _axes[role];
            }
        }

        /// <summary>
        /// Counts consecutive legacy indexes from 0 rather than axes, so indexes 0, 1 and 3 give
        /// Length 2.
        /// </summary>
        public int Length { get; private set; }

        #endregion

        /// <summary>
        /// Both Exists overloads only check that a role was added, unlike AllExisting, which tests
        /// each axis's own Exists flag.
        /// </summary>
        public bool Exists(AxisRole role, out T axis)
        {
            return _axes.TryGetValue(role, out axis);
        }

        public bool Exists(AxisRole role)
        {
            return _axes.ContainsKey(role);
        }

        public T MountAxis0 { get => this[AxisRole.MountAxis0]; }
        public T MountAxis1 { get => this[AxisRole.MountAxis1]; }

        public T Rotator1 { get => this[AxisRole.Rotator1]; }
        public T Rotator2 { get => this[AxisRole.Rotator2]; }

        public T Focuser1 { get => this[AxisRole.Focuser1]; }
        public T Focuser2 { get => this[AxisRole.Focuser2]; }

        public T DomeRotation { get => this[AxisRole.DomeRotation]; }
        public T DomeShutter { get => this[AxisRole.DomeShutter]; }
        public T DomeWindow { get => this[AxisRole.DomeWindow]; }

        public IEnumerable<T> All { get => _axes.Values; }

        public IEnumerable<T> AllExisting { get => _axes.Values.Where(axis => axis.Exists); }

        /// <summary>
        /// Walks the fixed role order and skips absent roles, so a collection holding only
        /// MountAxis1 yields one axis; the query is rebuilt on each enumeration.
        /// </summary>
        public IEnumerable<T> MountAxes { get => AxisRoleGroups.MountAxes.Where(role => _axes.ContainsKey(role)).Select(role => _axes[role]); }
        
        public IEnumerable<T> RotatorAxes { get => AxisRoleGroups.RotatorAxes.Where(role => _axes.ContainsKey(role)).Select(role => _axes[role]); }

        public IEnumerable<T> FocuserAxes { get => AxisRoleGroups.FocuserAxes.Where(role => _axes.ContainsKey(role)).Select(role => _axes[role]); }

        public IEnumerable<T> DomeAxes { get => AxisRoleGroups.DomeAxes.Where(role => _axes.ContainsKey(role)).Select(role => _axes[role]); }

        public void ClearAxes()
        {
            _axes.Clear();
            _indexToRole.Clear();
            UpdateLength();
        }

        /// <summary>
        /// A role re-added under a new index replaces its axis, but the old index stays in the map
        /// and still resolves to that role.
        /// </summary>
        public void AddAxis(int legacyIndex, T axis)
        {
            _axes[axis.Role] = axis;
            _indexToRole[legacyIndex] = axis.Role;
            UpdateLength();
        }

        public AxisRole LegacyIndexToRole(int legacyIndex)
        {
            return _indexToRole[legacyIndex];
        }

        /// <summary>
        /// Linear search of the index map that throws InvalidOperationException when no index maps
        /// to the role; with several matches it returns whichever the dictionary enumerates first.
        /// </summary>
        public int RoleToLegacyIndex(AxisRole role)
        {
            return _indexToRole.First(pair => pair.Value.Equals(role)).Key;
        }

        private void UpdateLength()
        {
            Length = 0;
            while (_indexToRole.ContainsKey(Length))
                Length++;
        }
    }
}
