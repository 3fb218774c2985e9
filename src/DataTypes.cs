/*
 * Holds the plain data shared across the viewer: the fields of one parsed frame, a set of capture
 * or view filter options, one station entry of the live list with its online state codes, and a
 * delegate type for writing a parsed frame into a grid row. The filter constructor sets every
 * entry of abSelectedDevList to true because `new bool[127]` starts all false.
 */
using System;
using System.Windows.Forms;

namespace ProfibusViewer
{
    /*报文解析节点: 一帧报文解析后的各字段*/
    public class CFRAME_PARSE_NODE
    {
        // The strings start empty because the grid cells they fill are read back with
        // .Value.ToString().
        public string strFrame = "";
        public string strService = "";
        public string strMsgType = "";
        public string strReqRsp = "";
        public string strErrInfo = "";
        public byte ucS_Address;
        public byte ucD_Address;
        public byte ucSSAP;
        public byte ucDSAP;
        public byte ucS_Seg;
        public byte ucD_Seg;
        public byte ucFC;
        /// <summary>
        /// Both lengths are bytes, so neither can exceed 255.
        /// </summary>
        public byte ucDataLen;
        public byte ucFrameLen;
        /// <summary>
        /// Without an initializer this array stays null until a parser assigns it, unlike the
        /// string fields.
        /// </summary>
        public byte[] aucData;
        public byte[] aucFrameData;
        /// <summary>
        /// Defaults to false, so a new node counts as error-free until marked otherwise.
        /// </summary>
        public bool bError;
    }

    /*过滤条件: 新建的过滤对象允许全部报文通过*/
    public class CPROFIBUS_FILTER
    {
        public bool bTK_Checked = true;
        public bool bStatusReq_Checked = true;
        public bool bStatusRsp_Checked = true;
        public bool bSD1_Checked = true;
        public bool bSD2_Checked = true;
        public bool bSD3_Checked = true;
        public bool bSA_Checked = true;
        public bool bCorruptedF_Checked = true;
        public bool bUserData_Checked = true;
        public bool bNoUserData_Checked = true;
        public bool bBrodcastM_Checked = true;
        public bool bAllStations_Checked = true;
        /// <summary>
        /// Indexed by station address 0..126, one slot per station.
        /// </summary>
        public bool[] abSelectedDevList = new bool[127];
        public bool bAnyDPV0_Checked = true;
        public bool bGetDiag_Checked = true;
        public bool bSetPrm_Checked = true;
        public bool bChkCfg_Checked = true;
        public bool bDataExch_Checked = true;
        public bool bGlbControl_Checked = true;
        public bool bSetSlaveAddr_Checked = true;
        public bool bRdInput_Checked = true;
        public bool bRdOutput_Checked = true;
        public bool bAnyDPV1_Checked = true;
        public bool bInitiate_Checked = true;
        public bool bAbort_Checked = true;
        public bool bRead_Checked = true;
        public bool bWrite_Checked = true;
        public bool bDatatransport_Checked = true;
        public bool bIdle_Checked = true;
        public bool bRS_Checked = true;
        public bool bPoll_Checked = true;
        public bool bAlarmSap_Checked = true;

        public CPROFIBUS_FILTER()
        {
            // The bound 127 must match the length of abSelectedDevList, or the loop throws or
            // leaves stations unselected.
            for (int i = 0; i < 127; i++)
            {
                abSelectedDevList[i] = true;
            }
        }
    }

    /*活动表中的站点*/
    public class CPROFIBUS_DEVICE
    {
        public byte ucAddress;
        public byte ucOnLine;
        public byte ucCycles;
        public bool bDevType;
    }

    /*站点在线状态*/
    public static class DeviceState
    {
        /// <summary>
        /// These are the values kept in CPROFIBUS_DEVICE.ucOnLine; a new device holds 0, which
        /// matches neither.
        /// </summary>
        public const byte ON_LINE = 1;
        public const byte OFF_LINK = 2;
    }

    /// <summary>
    /// The last argument is the serial number the row is shown with.
    /// </summary>
    public delegate void SetRowsCallback(DataGridView cDataGridViewTable, CFRAME_PARSE_NODE cFrameParseNode, int iDisplyedSerialNo);
}
