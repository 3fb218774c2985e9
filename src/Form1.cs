/*
 * Splits a captured PROFIBUS byte stream into frames and feeds each one through filtering, a
 * device live list and a grid display. The stream parsers scan a chunk by its start byte, check
 * each candidate frame's shape, and keep any unfinished tail in aucMsgRest/uiMsgRestLen so the
 * next chunk can complete it. Each complete frame goes to processSingleFrameForSerial. It runs the
 * input filter, which also decodes fields into a CFRAME_PARSE_NODE, and updates the live list. If
 * capture is on, the frame passed the filter and capacity remains, it stores a copy and adds a
 * grid row. A second display path applies the view filter instead, and two helpers turn hex text
 * and "S->D" address text back into bytes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ProfibusViewer
{
    public partial class Form1 : Form
    {

        //序列化数据解析器: 将实时/内存中的整串数据根据Profibus FDL协议解析为Profibus FreameResolve节点
     
        // 精简解析器， 用于捡取数据

        /** <summary>
         * 序列化数据解析器   将实时/内存中的整串数据根据Profibus FDL协议解析为Profibus FreameResolve节点
         * </summary>
         */
        public void SimpleParseDPFrame(byte[] aucMsgData, UInt16 uiMsgLen)
        {
            // Scans the carried-over tail plus the new chunk and hands every well-formed frame to
            // processSingleFrameForSerial. When a candidate does not fit the expected shape, the
            // scan moves on by one byte and tries again from there, so it can resynchronise inside
            // noisy data. If a frame is cut off at the end of the data, those bytes are saved for
            // the next call and the method returns early.
            int i;
            byte ucFrameLen = 0;
            UInt16 uiApdu = 0;
            UInt16 uiApduLen = 0;
            UInt16 uiPduLen;
            // Scratch buffer for one frame, reused for every frame in this call, so
            // processSingleFrameForSerial must copy the bytes it wants to keep.
            byte[] aucFrame = new byte[256];
            // Room for the largest accepted chunk (3072 bytes) plus 256 bytes for the tail carried
            // from the previous call, which is placed first.
            byte[] aucTemp = new byte[1024 * 3 + 256];

            // 一帧数据不超过3K
            if (uiMsgLen > 1024 * 3)
                return;

            // 相上次数据块剩余内容拼合到数据块的前面
            for (i = 0; i < uiMsgRestLen; i++)
                aucTemp[i] = aucMsgRest[i];
            // The new chunk follows the old tail, so a frame split across two calls becomes
            // contiguous again.
            for (i = 0; i < uiMsgLen; i++)
                aucTemp[uiMsgRestLen + i] = aucMsgData[i];
            // Total number of bytes to scan, for example a 4-byte tail plus a 100-byte chunk gives
            // 104.
            uiApdu = (UInt16)(uiMsgRestLen + uiMsgLen);

            // Cleared before scanning because the tail is rebuilt from this call's data; if the
            // scan ends on a frame boundary, nothing is carried forward.
            uiMsgRestLen = 0;
            // i is the scan position in aucTemp; each case either consumes a whole frame or
            // advances it by one byte.
            i = 0;
            while (i < uiApdu)
            {
                // 取SD状态字
                switch (aucTemp[i])
                {
                    // SD1 固定长度帧
                    case SD1:
                        // An SD1 frame always takes 6 bytes here.
                        ucFrameLen = 6;
                        // Fewer than 6 bytes remain, so the frame may continue in the next chunk.
                        if (uiApdu - i < ucFrameLen)
                        {
                            // Saves the bytes from i to the end as the tail; the next call places
                            // them before its own data.
                            uiMsgRestLen = (UInt16)(uiApdu - i);
                            for (int j = 0; j < uiMsgRestLen; j++)
                            {
                                aucMsgRest[j] = aucTemp[j + i];
                            }
                            // This early return also skips the status bar update at the end of the
                            // method.
                            return;
                        }
                        else
                        {
                            // The byte at offset 5 must equal 22; otherwise this SD1 value was
                            // data rather than a frame start.
                            if (aucTemp[i + 5] != 22)
                            {
                                // Step one byte and re-check from the next position.
                                i++;
                                break;
                            }
                            else
                            {
                                // Copies the 6 bytes into the shared frame buffer before dispatch.
                                for (int j = 0; j < ucFrameLen; j++)
                                {
                                    aucFrame[j] = aucTemp[j + i];
                                }

                                processSingleFrameForSerial(aucFrame, ucFrameLen);

                                // Jumps past the whole frame so its inner bytes are not taken as
                                // new start bytes.
                                i += ucFrameLen;
                            }
                        }

                        break;
                    // SD2 可变长度帧
                    case SD2:
                        // An SD2 header needs 4 bytes (start, two length bytes, repeated start)
                        // before its length can be read; with fewer, the bytes are kept as the
                        // tail.
                        if (uiApdu - i < 4)
                        {
                            uiMsgRestLen = (UInt16)(uiApdu - i);
                            for (int j = 0; j < uiMsgRestLen; j++)
                            {
                                aucMsgRest[j] = aucTemp[j + i];
                            }
                            return;
                        }
                        else
                        {
                            // An SD2 frame repeats its start byte at offset 3.
                            if (aucTemp[i + 3] != SD2)
                            {
                                i++;
                                break;
                            }
                            else
                            {
                                // Both header length bytes are read here, at offsets 1 and 2.
                                uiPduLen = aucTemp[i + 1];
                                uiApduLen = aucTemp[i + 2];
                                // Both length bytes must match, and the frame must fit in
                                // MAX_FRAME_LEN. Otherwise this byte was not a real frame start.
                                if (uiPduLen != uiApduLen || uiPduLen + 6 > MAX_FRAME_LEN)
                                {
                                    i++;
                                    break;
                                }
                                else
                                {
                                    // Total size is the length byte plus 6 bytes of framing. For
                                    // example, a length of 5 gives an 11-byte frame whose last
                                    // byte sits at i+10.
                                    ucFrameLen = (byte)(uiPduLen + 6);
                                    // The declared frame runs past the available data, so it is
                                    // kept whole as the tail for the next call.
                                    if (uiApdu - i < ucFrameLen)
                                    {
                                        uiMsgRestLen = (UInt16)(uiApdu - i);
                                        for (int j = 0; j < uiMsgRestLen; j++)
                                        {
                                            aucMsgRest[j] = aucTemp[j + i];
                                        }
                                        return;
                                    }
                                    else
                                    {
                                        // The byte at offset length+5 (the frame's last byte) must
                                        // equal 22 before the frame is accepted.
                                        if (aucTemp[i + uiPduLen + 5] != 22)
                                        {
                                            i++;
                                            break;
                                        }
                                        else
                                        {
                                            for (int j = 0; j < ucFrameLen; j++)
                                            {
                                                aucFrame[j] = aucTemp[j + i];
                                            }
                                            // Only frames whose length and last byte checks passed
                                            // are dispatched.
                                            processSingleFrameForSerial(aucFrame, ucFrameLen);
                                            i += ucFrameLen;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // SD3
                    case SD3:
                        // An SD3 frame always takes 14 bytes here, with its last byte at offset
                        // 13.
                        ucFrameLen = 14;
                        if (uiApdu - i < ucFrameLen)
                        {
                            uiMsgRestLen = (UInt16)(uiApdu - i);
                            for (int j = 0; j < uiMsgRestLen; j++)
                            {
                                aucMsgRest[j] = aucTemp[j + i];
                            }
                            return;
                        }
                        else
                        {
                            // As with SD1, a last byte other than 22 means this was not a real
                            // frame start.
                            if (aucTemp[i + 13] != 22)
                            {
                                i++;
                                break;
                            }
                            else
                            {
                                for (int j = 0; j < ucFrameLen; j++)
                                {
                                    aucFrame[j] = aucTemp[j + i];
                                }
                                processSingleFrameForSerial(aucFrame, ucFrameLen);
                                i += ucFrameLen;
                            }
                        }
                        break;
                    case SD4:
                        // An SD4 frame takes 3 bytes; this parser applies no further check to it,
                        // so any three bytes starting with SD4 are dispatched.
                        ucFrameLen = 3;
                        if (uiApdu - i < ucFrameLen)
                        {
                            uiMsgRestLen = (UInt16)(uiApdu - i);
                            for (int j = 0; j < uiMsgRestLen; j++)
                            {
                                aucMsgRest[j] = aucTemp[j + i];
                            }
                            return;
                        }
                        else
                        {
                            for (int j = 0; j < ucFrameLen; j++)
                            {
                                aucFrame[j] = aucTemp[j + i];
                            }
                            processSingleFrameForSerial(aucFrame, ucFrameLen);
                            i += ucFrameLen;
                        }
                        break;
                    // SC is a single byte, so it is dispatched directly and never becomes a
                    // carried tail.
                    case SC:
                        ucFrameLen = 1;
                        aucFrame[0] = aucTemp[i];
                        processSingleFrameForSerial(aucFrame, ucFrameLen);
                        i += ucFrameLen;
                        break;

                    // Bytes that match no start value are skipped one at a time.
                    default:
                        i++;
                        break;
                }

            }
            // Shows how many frames have been stored so far; reached only when the scan consumed
            // all data without carrying a tail.
            toolStripStatusLabel8.Text = string.Format("{0}",iInputFrameNums) ;
            int iBufferRate;
            // Integer percentage of capacity used, for example 250 stored out of 1000 gives 25.
            iBufferRate = iInputFrameNums * 100 / iMaxFrameNums;
            toolStripStatusLabel6.Text = string.Format("缓冲区使用率: {0:D}%", iBufferRate);
            // Forces a repaint so the labels change while data keeps arriving.
            this.Update();

            return;

        }

        /// <summary>
        /// Same scanning scheme as SimpleParseDPFrame, but with stricter shape checks and no status
        /// bar update. It shares aucMsgRest/uiMsgRestLen with that method, so a tail left by one is
        /// picked up by whichever parser runs next.
        /// </summary>
        public void SimpleParseDPFramettt(byte[] aucMsgData, UInt16 uiMsgLen)
        {
            int i;
            byte ucFrameLen = 0;
            UInt16 uiApdu = 0;
            UInt16 uiLen1, uiLen2;

            byte[] aucFrame = new byte[256];
            // Holds the carried tail followed by a chunk of up to 3096 bytes.
            byte[] aucTemp = new byte[6192];

            // Oversized chunks are dropped whole, and any existing tail is kept for the next call.
            if (uiMsgLen > 3096)
                return;

            // 相上次数据块剩余内容拼合到数据块的前面
            for (i = 0; i < uiMsgRestLen; i++)
                aucTemp[i] = aucMsgRest[i];
            for (i = 0; i < uiMsgLen; i++)
                aucTemp[uiMsgRestLen + i] = aucMsgData[i];
            uiApdu = (UInt16)(uiMsgRestLen + uiMsgLen);

            uiMsgRestLen = 0;
            i = 0;
            while (i < uiApdu)
            {
                //取SD状态字
                switch (aucTemp[i])
                {
                    // SD1 固定长度帧
                    case SD1:
                        ucFrameLen = 6;
                        if (uiApdu - i < ucFrameLen)
                        {
                            uiMsgRestLen = (ushort)(uiApdu - i);
                            for (int j = 0; j < uiMsgRestLen; j++)
                            {
                                aucMsgRest[j] = aucTemp[j + i];
                            }
                            return;
                        }
                        else
                        {
                            if (aucTemp[i + 5] != 0x16)
                            {
                                i++;
                                break;
                            }
                            else
                            {
                                for (int j = 0; j < ucFrameLen; j++)
                                {
                                    aucFrame[j] = aucTemp[j + i];
                                }
                                processSingleFrameForSerial(aucFrame, ucFrameLen);
                                i += ucFrameLen;
                            }
                        }

                        break;
                    // SD2 可变长度帧
                    case SD2:
                        if (uiApdu - i < 4)
                        {
                            uiMsgRestLen = (ushort)(uiApdu - i);
                            for (int j = 0; j < uiMsgRestLen; j++)
                            {
                                aucMsgRest[j] = aucTemp[j + i];
                            }
                            return;
                        }
                        if (aucTemp[i + 3] != SD2)
                        {
                            i++;
                            break;
                        }
                        else
                        {
                            uiLen1 = aucTemp[i + 1];
                            uiLen2 = aucTemp[i + 2];
                            // The two length bytes must match, or this SD2 value is treated as
                            // data.
                            if (uiLen1 != uiLen2)
                            {
                                i++;
                                break;
                            }
                            else if (uiLen1 < 4 || uiLen1 > 249)
                            {
                                i++;
                                break;
                            }
                            else
                            {
                                // For example, a length of 4 gives a 10-byte frame whose last byte
                                // is at i+9, which is checked below.
                                ucFrameLen = (byte)(uiLen1 + 6);
                                if (uiApdu - i < ucFrameLen)
                                {
                                    uiMsgRestLen = (ushort)(uiApdu - i);
                                    for (int j = 0; j < uiMsgRestLen; j++)
                                    {
                                        aucMsgRest[j] = aucTemp[j + i];
                                    }
                                    return;
                                }
                                else
                                {
                                    // The last byte, at offset length+5, must equal 0x16 (22, the
                                    // same value the first parser checks).
                                    if (aucTemp[i + uiLen1 + 5] != 0x16)
                                    {
                                        i++;
                                        break;
                                    }
                                    else
                                    {
                                        for (int j = 0; j < ucFrameLen; j++)
                                        {
                                            aucFrame[j] = aucTemp[j + i];
                                        }
                                        processSingleFrameForSerial(aucFrame, ucFrameLen);
                                        i += ucFrameLen;
                                    }
                                }
                            }
                        }
                        break;
                    // SD3
                    case SD3:
                        ucFrameLen = 14;
                        if (uiApdu - i < ucFrameLen)
                        {
                            uiMsgRestLen = (ushort)(uiApdu - i);
                            for (int j = 0; j < uiMsgRestLen; j++)
                            {
                                aucMsgRest[j] = aucTemp[j + i];
                            }
                            return;
                        }
                        else
                        {
                            if (aucTemp[i + 13] != 0x16)
                            {
                                i++;
                                break;
                            }
                            else
                            {
                                for (int j = 0; j < ucFrameLen; j++)
                                {
                                    aucFrame[j] = aucTemp[j + i];
                                }
                                processSingleFrameForSerial(aucFrame, ucFrameLen);
                                i += ucFrameLen;
                            }
                        }
                        break;
                    case SD4:
                        ucFrameLen = 3;
                        if (uiApdu - i < ucFrameLen)
                        {
                            uiMsgRestLen = (ushort)(uiApdu - i);
                            for (int j = 0; j < uiMsgRestLen; j++)
                            {
                                aucMsgRest[j] = aucTemp[j + i];
                            }
                            return;
                        }
                        else
                        {
                            // Unlike the first parser, SD4 here requires both following bytes to
                            // be at most 0x7F, so candidates with the high bit set in either are
                            // skipped.
                            if (((aucTemp[i + 1]) > 0x7f) || ((aucTemp[i + 2]) > 0x7f))
                            {
                                i++;
                                break;
                            }
                            else
                            {
                                for (int j = 0; j < ucFrameLen; j++)
                                {
                                    aucFrame[j] = aucTemp[j + i];
                                }
                                processSingleFrameForSerial(aucFrame, ucFrameLen);
                                i += ucFrameLen;
                            }
                        }
                        break;
                    case SC:
                        ucFrameLen = 1;
                        aucFrame[0] = aucTemp[i];
                        processSingleFrameForSerial(aucFrame, ucFrameLen);
                        i += ucFrameLen;
                        break;

                    default:
                        i++;
                        break;
                }

            }

        }

        /**
         * <summary>
         * 输入帧处理： 根据输入过滤条件进行筛选后（输入过滤条件主要是完整性、类型过滤）根据逻辑地址表判断逻辑地址的在线状态并动态刷新逻辑地址表
         * 再将可接纳的输入帧按显示过滤条件进行筛选（显示过滤条件主要是类型，地址，数据方式）后显示到视口并予以存储
         * </summary>
         * 
         * <param name="aucFrame"> 输入帧载荷</param>
         * <param name="ucFrameLen"> 输入帧载荷长度</param>
         */
        public void processSingleFrameForSerial(byte[] aucFrame, byte ucFrameLen)
        {
            // Frames longer than MAX_FRAME_LEN are dropped before any decoding or live list
            // update.
            if (ucFrameLen > MAX_FRAME_LEN)
            {
                return;
            }

            bool bFilter = false;
            // A fresh node per frame; the input filter fills its decoded fields before anything
            // else reads them.
            CFRAME_PARSE_NODE cFrameParseNode = new CFRAME_PARSE_NODE();

            // 输入过滤
            bFilter = IsFilteredByFilterConditions(aucFrame, ucFrameLen, ref cFrameParseNode);

            // 对设备列表进行维护
            buildLiveListInfo(cFrameParseNode);

            // 是否在捕获状态
            if (!bCaptureIsOn)
                return;

            // 输入过滤后是否有效
            if (bFilter)
                return;

            // Once the store is full, further frames still update the live list above but are no
            // longer shown or counted.
            if (iInputFrameNums >= iMaxFrameNums)
                return;

            // Records the length so later display code can render the raw bytes.
            cFrameParseNode.ucFrameLen = ucFrameLen;
            // Copies into a new array because aucFrame is the parser's reused scratch buffer and
            // will be overwritten by the next frame.
            cFrameParseNode.aucFrameData = new byte[cFrameParseNode.ucFrameLen];
            for (int i = 0; i < ucFrameLen; i++)
            {
                cFrameParseNode.aucFrameData[i] = aucFrame[i];
            }
            // The running count doubles as the row number, so rows are numbered from 0 in arrival
            // order.
            displayFrameInListviewTable(this.dataGridView2, cFrameParseNode, iInputFrameNums);
            
            // Incremented only after the row is added; this count drives both the capacity check
            // and the status bar percentage.
            iInputFrameNums++;
        }

        // 输入帧过滤器
        // 若解析过程中发生错误则坚决不过滤，专程送给显示过滤器
        private bool IsFilteredByFilterConditions(byte[] aucFrame, byte ucFrameLen, ref CFRAME_PARSE_NODE cFrameParseNode)
        {

            // Returns true to drop a frame and false to keep it, and fills cFrameParseNode as it
            // decodes. A frame that fails its checksum or length check is marked "Error" and kept,
            // so malformed traffic stays visible whatever the filter settings.
            byte ucSADC;
            byte ucDA;
            // The first byte selects the frame kind; the same start values are used by the
            // parsers.
            switch (aucFrame[0])
            {
                case SD1:
                    // SD1 must pass checkFrameFCS and be exactly 6 bytes.
                    if (!checkFrameFCS(aucFrame, ucFrameLen) || ucFrameLen != 6)
                    {
                        cFrameParseNode.strErrInfo = "Error";
                        return false;
                    }
                    // SD1 frames are dropped when the SD1 option is unchecked or when the
                    // no-user-data option is unchecked.
                    if (cRecordFilterRlt.bSD1_Checked == false)
                        return true;
                    if (cRecordFilterRlt.bNoUserData_Checked == false)
                        return true;

                    // Masking with 0x7F keeps the low 7 bits, for example 0x85 becomes 5.
                    ucDA = (byte)(aucFrame[1] & 0x7F);
                    ucSADC = (byte)(aucFrame[2] & 0x7F);
                    // The address filter runs before any decoding, so dropped frames reach the
                    // live list with only default node fields.
                    if (recordFilterByAddress(ucDA, ucSADC))
                        return true;

                    
                    cFrameParseNode.ucS_Address = ucSADC;
                    cFrameParseNode.ucD_Address = ucDA;
                    cFrameParseNode.ucFC = aucFrame[3];
                    cFrameParseNode.strFrame = "SD1";
                    // decode_FC and decode_MsgType run after the frame kind and addresses are
                    // stored, so they work from the filled node fields.
                    decode_FC(ref cFrameParseNode);
                    decode_MsgType(ref cFrameParseNode);

                    // These checks depend on strService, strReqRsp and strMsgType, so they must
                    // follow the decode calls.
                    if (cRecordFilterRlt.bStatusReq_Checked == false && cFrameParseNode.strService == "FDL_Status" && cFrameParseNode.strReqRsp == "Req")
                        return true;
                    else if (cRecordFilterRlt.bStatusRsp_Checked == false && cFrameParseNode.strService == "FDL_Status" && cFrameParseNode.strReqRsp == "Rsp")
                        return true;
                    else if (cRecordFilterRlt.bDataExch_Checked == false && cFrameParseNode.strMsgType == "Data_Exch")
                        return true;
                    break;

                // SD2 has no fixed length to test, so only the checksum decides whether it is
                // marked "Error".
                case SD2:
                    if (!checkFrameFCS(aucFrame, ucFrameLen))
                    {
                        cFrameParseNode.strErrInfo = "Error";
                        return false;
                    }
                    if (cRecordFilterRlt.bSD2_Checked == false)
                        return true;

                    // In SD2 the addresses follow the 4-byte header, at offsets 4 and 5.
                    ucDA = (byte)(aucFrame[4] & 0x7F);
                    ucSADC = (byte)(aucFrame[5] & 0x7F);
                    if (recordFilterByAddress(ucDA, ucSADC))
                        return true;

                    // parseSD2 must run before the message-type checks below, because they read
                    // strMsgType.
                    parseSD2(aucFrame, ucFrameLen, ref cFrameParseNode);

                    // Individual DPV0 types are tested only when the "any DPV0" option is off;
                    // with it on, every DPV0 type passes this block.
                    if (cRecordFilterRlt.bAnyDPV0_Checked == false)
                    {
                        if (cRecordFilterRlt.bGetDiag_Checked == false && cFrameParseNode.strMsgType == "Get_Diag")
                            return true;
                        else if (cRecordFilterRlt.bSetPrm_Checked == false && cFrameParseNode.strMsgType == "Set_Prm")
                            return true;
                        else if (cRecordFilterRlt.bChkCfg_Checked == false && cFrameParseNode.strMsgType == "Chk_Cfg")
                            return true;
                        else if (cRecordFilterRlt.bDataExch_Checked == false && cFrameParseNode.strMsgType == "Data_Exch")
                            return true;
                        else if (cRecordFilterRlt.bGlbControl_Checked == false && cFrameParseNode.strMsgType == "Glb_Ctrl")
                            return true;
                        else if (cRecordFilterRlt.bSetSlaveAddr_Checked == false && cFrameParseNode.strMsgType == "Set_SlaveAddr")
                            return true;
                        else if (cRecordFilterRlt.bRdInput_Checked == false && cFrameParseNode.strMsgType == "Rd_InP")
                            return true;
                        else if (cRecordFilterRlt.bRdOutput_Checked == false && cFrameParseNode.strMsgType == "Rd_OutP")
                            return true;
                    }

                    // Same scheme for DPV1 types: checking "any DPV1" lets all of them through.
                    if (cRecordFilterRlt.bAnyDPV1_Checked == false)
                    {
                        if (cRecordFilterRlt.bInitiate_Checked == false && cFrameParseNode.strMsgType == "DPV1_Initiate")
                            return true;
                        else if (cRecordFilterRlt.bAbort_Checked == false && cFrameParseNode.strMsgType == "DPV1_Abort")
                            return true;
                        else if (cRecordFilterRlt.bRead_Checked == false && cFrameParseNode.strMsgType == "DPV1_Read")
                            return true;
                        else if (cRecordFilterRlt.bWrite_Checked == false && cFrameParseNode.strMsgType == "DPV1_Write")
                            return true;
                        else if (cRecordFilterRlt.bDatatransport_Checked == false && cFrameParseNode.strMsgType == "DPV1_Transport")
                            return true;
                        else if (cRecordFilterRlt.bIdle_Checked == false && cFrameParseNode.strMsgType == "DPV1_Idle")
                            return true;
                        else if (cRecordFilterRlt.bRS_Checked == false && cFrameParseNode.strMsgType == "DPV1_RM")
                            return true;
                        else if (cRecordFilterRlt.bPoll_Checked == false && cFrameParseNode.strMsgType == "DPV1_Poll")
                            return true;
                        else if (cRecordFilterRlt.bAlarmSap_Checked == false && cFrameParseNode.strMsgType == "DPV1_Alarm_Ack")
                            return true;
                    }

                    break;

                // SD3 must pass the checksum and be exactly 14 bytes.
                case SD3:
                    if (!checkFrameFCS(aucFrame, ucFrameLen) || ucFrameLen != 14)
                    {
                        cFrameParseNode.strErrInfo = "Error";
                        return false;
                    }
                    // SD3 frames use the same bTK option as SD4.
                    if (cRecordFilterRlt.bTK_Checked == false)
                        return true;

                    ucDA = (byte)(aucFrame[1] & 0x7F);
                    ucSADC = (byte)(aucFrame[2] & 0x7F);
                    if (recordFilterByAddress(ucDA, ucSADC))
                        return true;

                    cFrameParseNode.strFrame = "SD3";
                    cFrameParseNode.ucD_Address = ucDA;
                    cFrameParseNode.ucS_Address = ucSADC;
                    break;

                // SD4 is checked only for its 3-byte length; no checksum is tested for it.
                case SD4:
                    if (ucFrameLen != 3)
                    {
                        cFrameParseNode.strErrInfo = "Error";
                        return false;
                    }
                    if (cRecordFilterRlt.bTK_Checked == false)
                        return true;

                    ucDA = (byte)(aucFrame[1] & 0x7F);
                    ucSADC = (byte)(aucFrame[2] & 0x7F);
                    if (recordFilterByAddress(ucDA, ucSADC))
                        return true;

                    cFrameParseNode.strFrame = "SD4";
                    cFrameParseNode.ucD_Address = ucDA;
                    cFrameParseNode.ucS_Address = ucSADC;
                    // Service and type are set directly because an SD4 frame carries no function
                    // code to decode.
                    cFrameParseNode.strService = "Token";
                    cFrameParseNode.strMsgType = "Pass_Token";

                    break;

                // SC must be exactly one byte.
                case SC:
                    if (ucFrameLen != 1)
                    {
                        cFrameParseNode.strErrInfo = "Error";
                        return false;
                    }
                    // SC frames have no address fields, so no address filter applies to them.
                    if (cRecordFilterRlt.bSA_Checked == false)
                        return true;

                    cFrameParseNode.strFrame = "SC";
                    cFrameParseNode.strMsgType = "Short_Ack";

                    break;

                // An unrecognised start byte is always dropped.
                default:
                    return true;

            }

            // Reached only by a frame of a known kind that none of the filter options rejected.
            return false;
        }

        /**
         * <summary>
         * 根据命令/请求帧等对通讯逻辑地址表的维护
         * </summary>
         * 
         * <param name="cFrameParseNode">数据帧对象/<param>
         */

        public void buildLiveListInfo(CFRAME_PARSE_NODE cFrameParseNode)
        {

            // Only frames whose strReqRsp is "Req" or "Rsp" update the list. A request marks its
            // source as a master (bDevType true) and a response marks its source as a non-master.
            if (cFrameParseNode.strReqRsp == "Req")
            {
                processDeviceOnlineStatus(cFrameParseNode.ucS_Address, true, false);
            }
            else if (cFrameParseNode.strReqRsp == "Rsp")
            {
                // Always false here, so a response passes no data exchange flag to
                // processDeviceOnlineStatus.
                bool bDataExchange = false;
                processDeviceOnlineStatus(cFrameParseNode.ucS_Address, false, bDataExchange);
            }
        }

        // 查找主站列表中是否已经存在表定地址
        public bool findDeviceInMasterList(byte ucAddress)
        {
            // Matches only entries whose bDevType is true, so a slave with the same address does
            // not count.
            foreach (CPROFIBUS_DEVICE sDev in asDevicetList)
            {
                if (sDev.bDevType == true && sDev.ucAddress == ucAddress)
                    return true;
            }

            return false;
        }

        /**
         * <summary>
         * 维护通讯逻辑地址表并刷新在线列表的视图
         * </summary>
         * 
         * <param name="ucAddress">地址</param>
         * <param name="bDevType">设备类型</param>
         * <param name="bDataExchange">有数据交换标志</param>
         */
        public void processDeviceOnlineStatus (byte ucAddress, bool bDevType, bool bDataExchange)
        {

            // Looks up the address whatever its device type. An existing entry is refreshed and
            // keeps the bDevType it was created with; an unknown address is appended as a new
            // online entry.
            bool bExistFlag = false;
            // Changes made through sDev reach the stored entry, because the compiler would reject
            // these assignments if CPROFIBUS_DEVICE were a struct.
            foreach (CPROFIBUS_DEVICE sDev in asDevicetList)
            {
                // 如果逻辑地址表中已经存在该地址
                if (sDev.ucAddress == ucAddress)
                {
                    // 地址存在，情况归零
                    sDev.ucCycles = 0;
                    // 如果该设备原来的在线状态为离线，而此时收到数据，该设备状态更改为上线
                    if (sDev.ucOnLine == DeviceState.OFF_LINK)
                    {
                        // Raises bNetworkChanged only on an offline-to-online change, not on every
                        // frame from a device that is already online.
                        bNetworkChanged = true;
                        sDev.ucOnLine = DeviceState.ON_LINE;
                    }
                    // Addresses are unique in the list, so the search stops at the first match.
                    bExistFlag = true;
                    break;
                }

            }

            // 不存在将节点插入逻辑地址表
            if (bExistFlag == false)
            {
                // New entries start online with their cycle counter at zero, and the list is
                // flagged as changed.
                CPROFIBUS_DEVICE sDev = new CPROFIBUS_DEVICE();
                sDev.ucAddress = ucAddress;
                sDev.ucOnLine = DeviceState.ON_LINE;
                // The type given on first sight is the one kept, since later calls never change
                // it.
                sDev.bDevType = bDevType;
                sDev.ucCycles = 0;
                bNetworkChanged = true;

                asDevicetList.Add(sDev);

            }
        }

        /**
         * <summary>
         * 将载荷帧的解析信息显示到监控视图，必要可按颜色标注
         * </summary>
         * 
         * <param name="cDataGridViewTable">监控视口句柄</param>
         * <param name="cFrameParseNode">数据帧对象/<param>
         * <param name="iDisplyedSerialNo">视图显示编号/<param>
         */
        private void displayFrameInListviewTable(DataGridView cDataGridViewTable, CFRAME_PARSE_NODE cFrameParseNode, int iDisplyedSerialNo)
        {
            // A null node adds no row.
            if (cFrameParseNode == null)
                return;

            string strNo;
            string strLength;
            string strInfo = "";

            // Row number text for both the error and normal paths.
            strNo = string.Format("{0:D}", iDisplyedSerialNo);

            // A frame marked "Error" by the input filter gets a row with only its number, length
            // and raw bytes, and its raw-data cell is marked in crimson.
            if (cFrameParseNode.strErrInfo == "Error")
            {
                //解析错误
                strNo = string.Format("{0:D}", iDisplyedSerialNo);
                strLength = string.Format("{0:D}", cFrameParseNode.ucFrameLen);
                if (cFrameParseNode.ucFrameLen > 0)
                {
                    // Raw bytes are rendered only when a length was recorded.
                    strInfo = buildStringTypeInfo(cFrameParseNode.ucFrameLen, cFrameParseNode.aucFrameData);
                }

                // Grid controls must be changed on the thread that owns them. From another thread
                // the same call is passed to that thread via Invoke, waited for, and then this
                // call returns. The invoked call rebuilds the strings itself.
                if (cDataGridViewTable.InvokeRequired)
                {
                    SetRowsCallback d = new SetRowsCallback(displayFrameInListviewTable);
                    this.Invoke(d, new object[] { cDataGridViewTable, cFrameParseNode, iDisplyedSerialNo });
                    return;
                }
                else
                {

                    // 丑陋的直接赋值
                    cDataGridViewTable.Rows.Add(strNo, "", "", "", "", "", "", "", "", strLength, strInfo);

                }
                // The newly added row is the last one, so its index is Count - 1.
                int nlastrow = cDataGridViewTable.Rows.Count - 1;
                cDataGridViewTable.Rows[nlastrow].Cells[10].Style.BackColor = Color.Crimson;
                return;
            }

            strNo = string.Format("{0:D}", iDisplyedSerialNo);
            string strAddress;
            // SC frames carry no addresses, so the address column stays empty for them.
            if (cFrameParseNode.strFrame == "SC")
            {
                strAddress = "";
            }
            else
            {
                // Shown as source then destination, for example source 3 and destination 12 give
                // "3->12", the form getAddressAndSAPInfoFromString reads back.
                strAddress = string.Format("{0:D}->{1:D}", cFrameParseNode.ucS_Address, cFrameParseNode.ucD_Address);
            }

            string strSAP;
            // SAPs are shown only when both are nonzero; a zero in either leaves the column empty.
            if (cFrameParseNode.ucSSAP != 0 && cFrameParseNode.ucDSAP != 0)
            {
                strSAP = string.Format("{0:D}->{1:D}", cFrameParseNode.ucSSAP, cFrameParseNode.ucDSAP);
            }
            else
            {
                strSAP = "";
            }

            string strDataLen;
            // A data length of zero leaves both the length and user data columns empty.
            if (cFrameParseNode.ucDataLen > 0)
                strDataLen = string.Format("{0:D}", cFrameParseNode.ucDataLen);
            else
                strDataLen = "";

            string strUserData;
            if (cFrameParseNode.ucDataLen > 0)
                strUserData = buildStringTypeInfo(cFrameParseNode.ucDataLen, cFrameParseNode.aucData);
            else
                strUserData = "";

            strLength = string.Format("{0:D}", cFrameParseNode.ucFrameLen);
            if (cFrameParseNode.ucFrameLen > 0)
            {
            strInfo = buildStringTypeInfo(cFrameParseNode.ucFrameLen, cFrameParseNode.aucFrameData);
            }
            // Same thread hand-off as in the error path; the invoked call redoes the formatting on
            // the owning thread.
            if (cDataGridViewTable.InvokeRequired)
            {
                SetRowsCallback d = new SetRowsCallback(displayFrameInListviewTable);
                this.Invoke(d, new object[] { cDataGridViewTable, cFrameParseNode, iDisplyedSerialNo });
                return;
            }
            else
            {
                cDataGridViewTable.Rows.Add(strNo, cFrameParseNode.strFrame, strAddress, cFrameParseNode.strService,
                                             cFrameParseNode.strMsgType, cFrameParseNode.strReqRsp, strSAP, strDataLen, strUserData,
                                             strLength, strInfo);
            }
            int nlastline = cDataGridViewTable.Rows.Count - 1;
            // Scrolls so the newest row stays in view.
            cDataGridViewTable.FirstDisplayedScrollingRowIndex = nlastline;

            // Responses get an aqua service cell, and short acks get a green type cell.
            if(cFrameParseNode.strReqRsp == "Rsp") 
                cDataGridViewTable.Rows[nlastline].Cells[3].Style.BackColor = Color.Aqua ;
            else if(cFrameParseNode.strMsgType == "Short_Ack")
                cDataGridViewTable.Rows[nlastline].Cells[4].Style.BackColor = Color.MediumSpringGreen;

            // Runs last, so an error or unknown message type turns the type cell crimson even if
            // it was coloured above.
            if (cFrameParseNode.bError == true || cFrameParseNode.strMsgType == "unknown_type")
            {
                cDataGridViewTable.Rows[nlastline].Cells[4].Style.BackColor = Color.Crimson ;
            }

        }

        //过滤器
        public bool filterViewSingleFrame(CFRAME_PARSE_NODE cFrameParseNode)
        {
            if(cFrameParseNode.strErrInfo == "Errro")
                return false;

            // Mirrors the input filter but reads cViewFilterRlt and viewFilterByAddress, and works
            // from decoded node fields instead of raw bytes. Returns true to hide the frame. A
            // frame kind that matches no case is kept, unlike the input filter, which drops
            // unknown start bytes.
            switch(cFrameParseNode.strFrame)
            {
                case "SD1":
                    if(cViewFilterRlt.bSD1_Checked == false)
                        return true;
                    // For SD1 the address filter is tested before the no-user-data option, the
                    // reverse of the input filter's order.
                    if(viewFilterByAddress(cFrameParseNode.ucD_Address, cFrameParseNode.ucS_Address) == true)
                        return true;
                    if(cViewFilterRlt.bNoUserData_Checked == false)
                        return true;
                    if(cViewFilterRlt.bStatusReq_Checked == false && cFrameParseNode.strService == "FDL_Status" &&
                        cFrameParseNode.strReqRsp == "Req")
                        return true;
                    if(cViewFilterRlt.bStatusRsp_Checked == false && cFrameParseNode.strService == "FDL_Status" &&
                        cFrameParseNode.strReqRsp == "Rsp")
                        return true;
                    if(cViewFilterRlt.bDataExch_Checked == false && cFrameParseNode.strMsgType == "Data_Exch")
                        return true;
                    break;
                case "SD2":
                    if(cViewFilterRlt.bSD2_Checked == false)
                        return true;
                    if(viewFilterByAddress(cFrameParseNode.ucD_Address, cFrameParseNode.ucS_Address) == true)
                        return true;

                    // Individual DPV0 types are tested only when the "any DPV0" view option is
                    // off.
                    if(cViewFilterRlt.bAnyDPV0_Checked == false)
                    {
                        if(cViewFilterRlt.bGetDiag_Checked == false && cFrameParseNode.strMsgType == "Get_Diag")
                            return true;
                        if(cViewFilterRlt.bSetPrm_Checked == false && cFrameParseNode.strMsgType == "Set_Prm")
                            return true;
                        if(cViewFilterRlt.bChkCfg_Checked == false && cFrameParseNode.strMsgType == "Chk_Cfg")
                            return true;
                        if(cViewFilterRlt.bDataExch_Checked == false && cFrameParseNode.strMsgType == "Data_Exch")
                            return true;
                        if(cViewFilterRlt.bGlbControl_Checked == false && cFrameParseNode.strMsgType == "Glb_Ctrl")
                            return true;
                        if(cViewFilterRlt.bSetSlaveAddr_Checked == false && cFrameParseNode.strMsgType == "Set_SlaveAddr")
                            return true;
                        if(cViewFilterRlt.bRdInput_Checked == false && cFrameParseNode.strMsgType == "Rd_InP")
                            return true;
                        if(cViewFilterRlt.bRdOutput_Checked == false && cFrameParseNode.strMsgType == "Rd_OutP")
                            return true;
                    }
                    if(cViewFilterRlt.bAnyDPV1_Checked == false)
                    {
                        if(cViewFilterRlt.bInitiate_Checked == false && cFrameParseNode.strMsgType == "DPV1_Initiate")
                            return true;
                        if(cViewFilterRlt.bAbort_Checked == false && cFrameParseNode.strMsgType == "DPV1_Abort")
                            return true;
                        if(cViewFilterRlt.bRead_Checked == false && cFrameParseNode.strMsgType == "DPV1_Read")
                            return true;
                        if(cViewFilterRlt.bWrite_Checked == false && cFrameParseNode.strMsgType == "DPV1_Write")
                            return true;
                        if(cViewFilterRlt.bDatatransport_Checked == false && cFrameParseNode.strMsgType == "DPV1_Transport")
                            return true;
                        if(cViewFilterRlt.bIdle_Checked == false && cFrameParseNode.strMsgType == "DPV1_Idle")
                            return true;
                        if(cViewFilterRlt.bRS_Checked == false && cFrameParseNode.strMsgType == "DPV1_RM")
                            return true;
                        if(cViewFilterRlt.bPoll_Checked == false && cFrameParseNode.strMsgType == "DPV1_Poll")
                            return true;
                        if(cViewFilterRlt.bAlarmSap_Checked == false && cFrameParseNode.strMsgType == "DPV1_Alarm_Ack")
                            return true;
                    }
                    break;
                // SD3 and SD4 are both governed by bTK_Checked, as in the input filter.
                case "SD3":
                    if(cViewFilterRlt.bTK_Checked == false)
                        return true;
                    if(viewFilterByAddress(cFrameParseNode.ucD_Address, cFrameParseNode.ucS_Address) == true)
                        return true;
                    break;
                case "SD4":
                    if(cViewFilterRlt.bTK_Checked == false)
                        return true;
                    if(viewFilterByAddress(cFrameParseNode.ucD_Address, cFrameParseNode.ucS_Address) == true)
                        return true;
                    break;
                // SC has no address test.
                case "SC":
                    if(cViewFilterRlt.bSA_Checked == false)
                        return true;
                    break;
            }

            // Kept when no view option rejected it.
            return false;
        }

        /// <summary>
        /// Adds a view-filtered row to dataGridView3 with an error column instead of raw frame
        /// bytes. It has no thread hand-off, so it may only be called on the thread that owns the
        /// grid.
        /// </summary>
        private void displayFrameInListviewWithviewFilter(CFRAME_PARSE_NODE cFrameParseNode, int iDisplyedSerialNo)
        {
            //过滤
            if (filterViewSingleFrame(cFrameParseNode))
                return;

            //显示地址过滤后的数据
            string strNo;
            strNo = string.Format("{0:D}", iDisplyedSerialNo);
            string strAddress;
            // Formatted for every frame kind, so an SC frame shows its default addresses instead
            // of an empty cell.
            strAddress = string.Format("{0:D}->{1:D}", cFrameParseNode.ucS_Address, cFrameParseNode.ucD_Address);

            string strSAP;
            if (cFrameParseNode.ucSSAP != 0 && cFrameParseNode.ucDSAP != 0)
                strSAP = string.Format("{0:D}->{1:D}", cFrameParseNode.ucSSAP, cFrameParseNode.ucDSAP);
            else
                strSAP = "";

            string strDataLen;
            if (cFrameParseNode.ucDataLen > 0)
                strDataLen = string.Format("{0:D}", cFrameParseNode.ucDataLen);
            else
                strDataLen = "";

            string strUserData;
            if (cFrameParseNode.ucDataLen > 0)
                strUserData = buildStringTypeInfo(cFrameParseNode.ucDataLen, cFrameParseNode.aucData);
            else
                strUserData = "";

            string sError;
            if (cFrameParseNode.bError)
                sError = "True";
            else
                sError = "False";

            // Row layout: number, frame kind, address, service, message type, request/response,
            // SAP, data length, user data and "True"/"False" error text.
            this.dataGridView3.Rows.Add(strNo, cFrameParseNode.strFrame, strAddress,
                                                    cFrameParseNode.strService, cFrameParseNode.strMsgType, cFrameParseNode.strReqRsp,
                                                    strSAP, strDataLen, strUserData, sError);
            int nlastrow = this.dataGridView3.Rows.Count - 1;
            // Alternates shading by row number: even numbers are grey and odd numbers are light
            // blue. The type cell is shaded only when a message type is present.
            if (iDisplyedSerialNo % 2 == 0)
            {
                this.dataGridView3.Rows[nlastrow].Cells[3].Style.BackColor = Color.Gainsboro;
                if (cFrameParseNode.strMsgType != "")
                {
                    this.dataGridView3.Rows[nlastrow].Cells[4].Style.BackColor = Color.Gainsboro;
                }
            }
            else
            {
                this.dataGridView3.Rows[nlastrow].Cells[3].Style.BackColor = Color.LightSkyBlue;
                if (cFrameParseNode.strMsgType != "")
                {
                    this.dataGridView3.Rows[nlastrow].Cells[4].Style.BackColor = Color.LightSkyBlue;
                }
            }

            // Checked last so an error or unknown type turns the type cell crimson over the
            // alternating shade.
            if (cFrameParseNode.bError == true || cFrameParseNode.strMsgType == "unknown_type")
            {
                this.dataGridView3.Rows[nlastrow].Cells[4].Style.BackColor = Color.Crimson;
            }
        }

        /// <summary>
        /// Converts hex text with two characters per byte into aucDataB. For example, "0A1F" with a
        /// length of 2 yields 0x0A and 0x1F. The string must hold at least twice as many characters
        /// as the length, and the caller's array must hold at least that many bytes.
        /// </summary>
        private void convertStringToByteArray(ref byte[] aucDataB, byte ucDataLen, string strData)
        {
            if (ucDataLen == 0 || strData == "")
                return;

            // A zero length or empty string has already returned, so the loop always has at least
            // one pair to read.
            if (ucDataLen > 0)
            {
                char[] cData = new char[MAX_USER_DATA_LEN];

                // 替换strcpy
                cData = strData.ToCharArray();

                //由于strData是字符串类型的，这样每个数据占用两个字节，为了将其转化为以字节
                //为单位的数据放在aucData中，所以进行这样的转化
                for (int i = 0; i < ucDataLen * 2; i += 2)
                {
                    // Joins one character pair, such as '0' and 'A', into "0A".
                    string strTemp = string.Format("{0}", cData[i]) + string.Format("{0}", cData[i + 1]);
                    // Parsed as hex, so "0A" gives 10; characters that are not hex digits make
                    // byte.Parse throw.
                    aucDataB[i / 2] = byte.Parse(strTemp, System.Globalization.NumberStyles.HexNumber);
                }

            }
        }

        /// <summary>
        /// Reads source and destination addresses back from the "S-&gt;D" text written to the grid,
        /// for example "3-&gt;12" gives 3 and 12. Each part must parse as a value from 0 to 255.
        /// </summary>
        private void getAddressAndSAPInfoFromString(string strAddress, ref byte ucS_Address, ref byte ucD_Address)
        {
            string[] address;
            string[] strTemp1;
            // Splitting "3->12" on '-' gives "3" and ">12".
            address = strAddress.Split('-');
            ucS_Address = byte.Parse(address[0]);

            // Splitting ">12" on '>' gives an empty string and "12", so the destination is at
            // index 1.
            strTemp1 = address[1].Split('>');

            ucD_Address = byte.Parse(strTemp1[1]);
        }

    }
}
