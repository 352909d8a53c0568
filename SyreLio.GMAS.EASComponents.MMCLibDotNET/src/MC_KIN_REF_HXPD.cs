/*
 * Parses a hexapod kinematic reference: twelve geometry doubles, sixteen node records and the axis
 * count, 740 bytes in all. Unlike the Cartesian, delta and SCARA layouts, it has no trailing
 * alignment. Each value is read at the running offset, optionally passed through Swap, and the
 * offset is advanced by its width; the node loop hands the offset from one node to the next.
 * Size() is computed once and cached in a static field shared by every instance.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_KIN_REF_HXPD
    {
        public double rb;
        public double rp;
        public double l_max;
        public double l_min;
        public double hb;
        public double hp;
        public double alpha_low;
        public double alpha_up;
        public double gamma_b;
        public double gamma_p;
        public double beta_b;
        public double beta_p; 
        public MC_KIN_NODE_DEF[] sNode;
        public int iNumAxes;

        /// <summary>
        /// The explicit zeroing matches the defaults C# already gives fields; what matters is that
        /// every sNode slot holds an object for FromBytes to fill.
        /// </summary>
        public MC_KIN_REF_HXPD()
        {
            rb = 0;
            rp = 0;
            l_max = 0;
            l_min = 0;
            hb = 0;
            hp = 0;
            alpha_low = 0;
            alpha_up = 0;
            gamma_b = 0;
            gamma_p = 0;
            beta_b = 0;
            beta_p = 0;
            sNode = new MC_KIN_NODE_DEF[MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP];
            {
                for (int i = 0; i < MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP; i++)
                {
                    sNode[i] = new MC_KIN_NODE_DEF();
                }
            }            
            iNumAxes = 0;       
        }

        public MC_KIN_REF_HXPD(byte[] data, int offset = 0, bool swap = false):this()
        {
            FromBytes(data,offset,swap);
        }

        /// <summary>
        /// BitConverter throws if fewer than 740 bytes remain past offset, possibly after some
        /// fields have already been overwritten.
        /// </summary>
        public int FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            // The twelve doubles occupy bytes 0 to 95 of the record, in the order the fields are
            // declared.
            var member = System.BitConverter.ToDouble(data, offset);
            rb = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            rp = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            l_max = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            l_min = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            hb = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            hp = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            alpha_low = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            alpha_up = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            gamma_b = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            gamma_p = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            beta_b = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            beta_p = swap ? member.Swap() : member;
            offset += 8;
            // Nodes run from byte 96 to 96 + 16 * 40 = 736.
            for (int i = 0; i < MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP; i++)
            {
                offset = sNode[i].FromBytes(data, offset, swap);
            }
            // iNumAxes is read after the nodes and ends the record at byte 740; nothing here
            // limits it to the sixteen node slots.
            var member1 = System.BitConverter.ToInt32(data, offset);
            iNumAxes = swap ? member1.Swap() : member1;
            offset += 4;
            return offset; //data offset + struct size
        }

        private static uint size;

        public static uint Size()
        {
            // The cached value is reused only once it is positive; the first call computes 640 + 4
            // + 12 * 8 = 740.
            if (size > 0)
                return size;
            size = MC_KIN_NODE_DEF.Size()*MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP;
            size += sizeof (int);
            size += sizeof (double)*12;           
            return size;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
