/*
 * Computes CRC checksums with one parameterised engine, set up for three codings (CRC16CCITT,
 * CRC16 and CRC32) and exposed as lazily built static instances. The private constructor calls
 * Initialize. Initialize fixes the width, polynomial, start value, final XOR and reflection flags,
 * then derives the mask, the top bit, the 256-entry table and both forms of the start value. The
 * Sum methods read that state and never change it, so one instance can serve all callers. SumA
 * runs the table-driven direct algorithm, Sum runs the table-driven augmented one, and SumCcitt is
 * a separate bitwise CRC with fixed settings; two private bitwise variants mirror SumA and Sum.
 */
using System;


/*
* CRC全称为Cyclic Redundancy Check，中文名称为循环冗余校验。
* CRC是数据通信领域中最常用的一种查错校验码，其特征是：信息字段和校验字段的长度可以任意选定。
* CRC算法原理：将整个二进制串看成一个多项式的系数，然后对这个多项式进行模2除法，最后余数就是CRC值了。
* 这里的模2除法就是加法不进位，实际的操作就是异或运算。
* 注：异或运算就是相同为0，不同为1；或者说无进位加法就是异或运算。
*   如 1101010111001110101010011010010100100101001101010010101010101010101
* **************************
* 第一种：CRC-16 查表法
*/
namespace MeterERP.Text
{
    /// <summary>
    /// 计算CRC校验码
    /// </summary>
    public class CRC
    {
        static CRC _CRC16CCITT;
        public static CRC CRC16CCITT
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from
                // building two instances.
                if (_CRC16CCITT == null) lock (_lockCRC16CCITT) if (_CRC16CCITT == null)
                            _CRC16CCITT = new CRC(CRCCoding.CRC16CCITT);
                return _CRC16CCITT;
            }
        }
        static CRC _CRC16;
        public static CRC CRC16
        {
            get
            {
                if (_CRC16 == null) lock (_lockCRC16) if (_CRC16 == null)
                            _CRC16 = new CRC(CRCCoding.CRC16);
                return _CRC16;
            }
        }
        static CRC _CRC32;
        public static CRC CRC32
        {
            get
            {
                if (_CRC32 == null) lock (_lockCRC32) if (_CRC32 == null)
                            _CRC32 = new CRC(CRCCoding.CRC32);
                return _CRC32;
            }
        }

        private CRCCoding _codingType;
        /// <summary>
        /// 当前计算的编码类型
        /// </summary>
        public CRCCoding CodingType { get { return _codingType; } }


        /// <summary>
        /// 长度
        /// </summary>
        int order = 16;

        /// <summary>
        /// 多项式
        /// </summary>
        ulong polynom = 0x1021;

        /// <summary>
        /// A value of 1 means crcinit is given in direct form, used as is by SumA, and Initialize
        /// derives the nondirect form for Sum; 0 means the reverse. All three codings in Initialize
        /// set 1.
        /// </summary>
        int direct = 1;

        /// <summary>
        /// init初始值
        /// </summary>
        ulong crcinit = 0xFFFF;

        /// <summary>
        /// prefix with lshift xor
        /// </summary>
        ulong crcxor = 0x0000;

        /// <summary>
        /// 数据是否需要镜像
        /// <remarks>镜像是说将参与校验的数据翻转一下比如0xD5=11010101会翻转成0xAB=10101011。RefIn就是说输入数据要不要翻转。</remarks>
        /// </summary>
        int refin = 0;

        /// <summary>
        /// 结果是否需要镜像
        /// <remarks>镜像是说将参与校验的数据翻转一下比如0xD5=11010101会翻转成0xAB=10101011。RefOut是说计算结果要不要翻转。</remarks>
        /// </summary>
        int refout = 0;

        /// <summary>
        /// A mask of order one-bits, applied to every result because the registers are 64-bit and
        /// shifting leaves bits above the CRC width.
        /// </summary>
        ulong crcmask;
        /// <summary>
        /// The top bit of the register, for example 0x8000 when order is 16. Testing it decides
        /// whether the polynomial is applied.
        /// </summary>
        ulong crchighbit;

        /// <summary>
        /// Holds one entry per byte value, filled by generate_crc_table. In reflected codings the
        /// entries are stored reflected to match the right-shifting loops.
        /// </summary>
        ulong[] crctab = new ulong[256];

        /// <summary>
        /// The starting register for the direct algorithms, SumA and crcFastByBit.
        /// </summary>
        ulong crcinit_direct;
        /// <summary>
        /// The starting register for the augmented algorithms, Sum and crcNormalByBit, which push
        /// the data through the register and then flush it with zeros.
        /// </summary>
        ulong crcinit_nondirect;

        /// <summary>
        /// Private, so the only instances are the three static ones above.
        /// </summary>
        private CRC(CRCCoding codingType)
        {
            _codingType = codingType;
            Initialize(codingType);
        }

        /// <summary>
        /// CR"CRC的结果" =CRC16.SumA("要校验的数据")
        /// SUM("原始数据") 获取校验码
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <returns>检验码</returns>
        public ulong SumA(byte[] data)
        {
            // In reflected codings the register is kept in reflected bit order, so the start value
            // is reflected first.
            ulong regAddr = crcinit_direct;
            if (refin != 0)
            {
                regAddr = reflect(regAddr, order);
            }

            if (refin == 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // Non-reflected step: the top byte of the register XOR the data byte picks the
                    // table entry, and the register shifted left by one byte is XORed with it.
                    // Bits pushed above order stay in the 64-bit register, but the index ignores
                    // them and the final mask removes them.
                    regAddr = (regAddr << 8) ^ (crctab[((regAddr >> (order - 8)) & (0xff)) ^ data[i]]);
                }
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // Reflected step: the low byte XOR the data byte picks the entry, and the
                    // register shifts right, so no bits escape upward.
                    regAddr = (regAddr >> 8) ^ (crctab[((regAddr) & (0xff)) ^ data[i]]);
                }
            }


            // The reflected loop already leaves the register in reflected order, so a reflection
            // is needed only when refout and refin differ. For the three codings set here they are
            // equal, so this step is skipped.
            if ((refout ^ refin) != 0)
            {
                regAddr = reflect(regAddr, order);
            }
            // For CRC32, crcxor is all ones, so every bit of the result is inverted.
            regAddr = regAddr ^ crcxor;
            regAddr = regAddr & crcmask;
            // With an empty array the loops do nothing, and the result is the start value after
            // the final steps: 0xFFFF for CRC16CCITT and 0 for CRC16.
            return regAddr;

        }

        /// <summary>
        /// SUM("原始数据") 获取校验码
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <returns>检验码</returns>
        public ulong Sum(byte[] data)
        {
            // Augmented form: each data byte is shifted into the low end of the register while the
            // byte leaving the top selects the table entry, starting from crcinit_nondirect.
            ulong regAddr = crcinit_nondirect;
            if (refin != 0)
            {
                regAddr = reflect(regAddr, order);
            }
            if (refin == 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    regAddr = (regAddr << 8 | data[i]) ^ (crctab[(regAddr >> (order - 8)) & (0xff)]);
                }
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // Reflected counterpart: the data byte enters at the top, shifted by order -
                    // 8, and the low byte leaving the register selects the entry.
                    regAddr = ((regAddr >> 8) | ((ulong)data[i] << (order - 8))) ^ crctab[regAddr & 0xff];
                }
            }

            // Feeds order / 8 zero bytes (2 for order 16, 4 for order 32) so that the last data
            // bytes pass fully through the division. This count requires order to be a multiple of
            // 8.
            if (refin == 0)
            {
                for (int i = 0; i < (order / 8); i++)
                {
                    regAddr = (regAddr << 8) ^ (crctab[((regAddr >> (order - 8)) & (0xff))]);
                }
            }
            else
            {
                for (int i = 0; i < (order / 8); i++)
                {
                    regAddr = (regAddr >> 8) ^ (crctab[((regAddr) & (0xff))]);
                }
            }

            if ((refout ^ refin) != 0)
            {
                regAddr = reflect(regAddr, order);
            }
            regAddr = regAddr ^ crcxor;
            regAddr = regAddr & crcmask;
            return regAddr;

        }

        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>校验码</returns>
        public UInt16 SumCcitt(Byte[] data)
        {
            // A self-contained bitwise CRC with start value 0xFFFF, polynomial 0x1021, no
            // reflection and no final XOR. It ignores the instance's settings, so it gives the
            // same result on any of the three instances, and an empty array returns 0xFFFF.
            UInt32 wCRCin = 0xFFFF;
            UInt32 wCPoly = 0x1021;
            UInt32 wChar = 0;
            for (int j = 0; j < data.Length; j++)
            {
                wChar = data[j];
                // Aligns the data byte's top bit with bit 15 (0x8000) so it can be compared with
                // the register's top bit.
                wChar <<= 8;
                for (int n = 0; n < 8; n++)
                {
                    // The register's top bit XOR the next data bit decides whether the polynomial
                    // is applied. This feeds the data most significant bit first without appending
                    // zeros.
                    if (((wCRCin ^ wChar) & 0x8000) != 0)
                    {
                        wCRCin = (wCRCin << 1) ^ wCPoly;
                    }
                    else
                    {
                        wCRCin <<= 1;
                    }
                    wChar <<= 1;
                }
            }
            // wCRCin is 32-bit and collects bits above bit 15 as it shifts. The 0x8000 test
            // ignores those bits, and the cast keeps only the low 16.
            return (UInt16)wCRCin;
        }

        /// <summary>
        /// Slow but compact algorithm
        /// <remarks>慢、短</remarks>
        /// </summary>
        private ulong crcNormalByBit(byte[] data)
        {
            int j;
            ulong c, bit;

            // Bitwise augmented algorithm: data bits shift in at the low end, and a set bit
            // leaving the top triggers the polynomial.
            ulong crc = crcinit_nondirect;

            for (j = 0; j < data.Length; j++)
            {
                c = data[j];
                if (refin != 0)
                {
                    c = reflect(c, 8);
                }

                /* move the crc bits left in augend */
                for (bit = 0x80; bit != 0x00; bit >>= 1)
                {
                    /* save bit shifted off first */
                    ulong temp_bit = crc & crchighbit;
                    crc <<= 1;

                    /* augend bit = next data bit */
                    if ((c & bit) != 0)
                    {
                        crc |= 1;
                    }

                    /* do crc arithmetic */
                    if (temp_bit != 0)
                        crc ^= polynom;
                }
            }
            // Shifts order zero bits through the register to complete the division of the
            // augmented message.
            for (j = 0; j < order; j++)
            {
                ulong highBit = crc & crchighbit;
                crc <<= 1;
                if (highBit != 0x00)
                    crc ^= polynom;
            }

            // Data bytes were reflected one by one but the register was not, so refout alone
            // decides whether the result is reflected.
            if (refout != 0)
            {
                crc = reflect(crc, order);
            }
            crc ^= crcxor;
            crc = crc & crcmask;

            return crc;
        }

        /// <summary>
        /// 这是漂亮的代码，但绝对是功能强大的算法。
        /// <remarks>请你不要用这种方法。</remarks>
        /// </summary>
        private ulong crcFastByBit(byte[] data)
        {
            int j;
            ulong c, bit;

            // Bitwise direct algorithm, starting from crcinit_direct: the data bit is XORed into
            // the leaving top bit instead of being shifted in, so no trailing zero bits are
            // needed.
            ulong crc = crcinit_direct;

            for (j = 0; j < data.Length; j++)
            {
                c = data[j];
                if (refin != 0)
                {
                    c = reflect(c, 8);
                }

                /* move the crc bits left in augend */
                for (bit = 0x80; bit != 0x00; bit >>= 1)
                {
                    /* save bit shifted off first */
                    ulong temp_bit = crc & crchighbit;
                    crc <<= 1;

                    /* augend bit = next data bit */
                    if ((c & bit) != 0)
                    {
                        temp_bit ^= crchighbit;
                    }

                    /* do crc arithmetic */
                    if (temp_bit != 0)
                        crc ^= polynom;
                }

            }

            if (refout > 0)
            {
                crc = reflect(crc, order);
            }
            crc ^= crcxor;
            crc = crc & crcmask;
            return crc;
        }

        /// <summary>
        /// Returns the low bitnum bits of crc in reverse order and drops any higher bits. For
        /// example, reflect(0x0001, 16) gives 0x8000.
        /// </summary>
        private ulong reflect(ulong crc, int bitnum)
        {
            /* reflects the data about the given number of bits
             * and returns the reflected data
             */
            ulong i, j = 1, crcout = 0;

            for (i = (ulong)1 << (bitnum - 1); i != 0x00; i >>= 1)
            {
                if ((crc & i) != 0)
                {
                    crcout |= j;
                }
                j <<= 1;
            }
            return (crcout);
        }

        /// <summary>
        /// Each entry is the register after one byte, placed at the top of the register, goes
        /// through eight shift-and-divide steps. With refin, the byte is reflected before and the
        /// result reflected over order bits after, which gives the table that the right-shifting
        /// loops expect.
        /// </summary>
        private void generate_crc_table()
        {
            int i, j;
            for (i = 0; i < 256; i++)
            {
                ulong c = (ulong)i;
                if (refin != 0)
                {
                    c = reflect(c, 8);
                }
                c <<= order - 8;
                for (j = 0; j < 8; j++)
                {
                    /* move the crc bits left in augend */
                    /* save bit shifted off first */
                    ulong temp_bit = c & crchighbit;
                    c <<= 1;

                    /* do crc arithmetic */
                    if (temp_bit != 0)
                        c ^= polynom;
                }

                if (refin != 0)
                {
                    c = reflect(c, order);
                }
                c = c & crcmask;
                crctab[i] = c;
            }
        }

        /// <summary>
        /// The parameters must be set before the mask, top bit and table are computed, since all of
        /// these depend on order, polynom and refin. A coding not listed keeps the field
        /// initialisers, which match CRC16CCITT.
        /// </summary>
        private void Initialize(CRCCoding codingType)
        {
            switch (codingType)
            {
                case CRCCoding.CRC16CCITT:
                    order = 16;
                    direct = 1;
                    polynom = 0x1021;
                    crcinit = 0xFFFF;
                    crcxor = 0x0000;
                    refin = 0;
                    refout = 0;
                    break;
                case CRCCoding.CRC16:
                    order = 16;
                    direct = 1;
                    polynom = 0x8005;
                    crcinit = 0x0000;
                    crcxor = 0x0000;
                    refin = 1;
                    refout = 1;
                    break;
                case CRCCoding.CRC32:
                    order = 32;
                    direct = 1;
                    polynom = 0x04c11db7;
                    crcinit = 0xffffffff;
                    crcxor = 0xffffffff;
                    refin = 1;
                    refout = 1;
                    break;
                default:
                    break;
            }
            // Avoids shifting by the full order, which for order 64 would wrap the shift count to
            // 0 in C#. Order 16 gives 0xFFFF and order 32 gives 0xFFFFFFFF.
            crcmask = ((((ulong)1 << (order - 1)) - 1) << 1) | 1;
            crchighbit = (ulong)1 << (order - 1);

            generate_crc_table();

            ulong bit, crc;
            int i;
            // With direct 0, the given crcinit is the augmented start value and is run forward
            // order steps to get the direct start value.
            if (direct == 0)
            {
                crcinit_nondirect = crcinit;
                crc = crcinit;
                for (i = 0; i < order; i++)
                {
                    bit = crc & crchighbit;
                    crc <<= 1;
                    if (bit != 0)
                    {
                        crc ^= polynom;
                    }
                }
                crc &= crcmask;
                crcinit_direct = crc;
            }
            else
            {
                crcinit_direct = crcinit;
                crc = crcinit;
                // Runs the register backward order steps. A set low bit means the polynomial was
                // applied, so the polynomial is XORed out (its low bit clears that bit) and the
                // high bit that was shifted out is restored. With CRC16's crcinit of 0, every step
                // leaves 0, so both start values are 0.
                for (i = 0; i < order; i++)
                {
                    bit = crc & (ulong)1;
                    if (bit != 0)
                    {
                        crc ^= polynom;
                    }
                    crc >>= 1;
                    if (bit != 0)
                    {
                        crc |= crchighbit;
                    }
                }
                crcinit_nondirect = crc;
            }
        }

        /// <summary>
        /// Separate lock objects let the three instances be built without blocking each other.
        /// </summary>
        static object _lockCRC16CCITT = new object();
        static object _lockCRC16 = new object();
        static object _lockCRC32 = new object();
    }
}
