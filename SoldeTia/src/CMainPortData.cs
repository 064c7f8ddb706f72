/*
 * Keeps the placed panel shapes for one main port, a distributor port model for each shape, and an
 * InteractionModel list, and hands out wiring numbers. Each shape's Index is its wiring number,
 * and -1 means it has no number yet. m_nIndexOrder is the next number to give out. Numbers are
 * given one at a time through AddShapeIndex and UndoShapeIndex, or in bulk through
 * CalculateConnectOrder, and after deletions the RecaulteForDelete methods close the gaps.
 * ListDisPortModel is matched to ListShapes by position, so the M-suffixed delete and recount
 * methods change both lists, while the C-suffixed ones touch only the shapes. ConnectPhyAddrArray
 * is a separate helper that numbers a grid in one of eight snake patterns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections.ObjectModel;
using SoldeTia.Flags;

namespace SoldeTia
{
    namespace LedConnect
    {
        public class CMainPortData : ModelBase
        {
            /// <summary>
            /// Next wiring number to hand out. AddShapeIndex post-increments it, UndoShapeIndex
            /// steps it back, and the recount methods and CalculateConnectOrder overwrite it.
            /// </summary>
            private int m_nIndexOrder;
            /// <summary>
            /// Entry i belongs to m_listShapes[i]. Methods reach it with shape positions, so when
            /// it is used the two lists must keep the same length and order.
            /// </summary>
            private ObservableCollection<CDistributorPortModel> m_listDisPortModel;
            /// <summary>
            /// Shapes in the order they were added; each carries its wiring number in Index, or -1
            /// when it has none.
            /// </summary>
            private ObservableCollection<ShapeBase> m_listShapes;
            private ObservableCollection<InteractionModel> m_listInteraction;
            private Size m_loadSize;
            private Size m_disLoadSize;

            /// <summary>
            /// Only this setter raises an IndexOrder notification. The methods below write
            /// m_nIndexOrder directly, so bound views are not told of those changes.
            /// </summary>
            public int IndexOrder
            {
                get { return m_nIndexOrder; }
                set { m_nIndexOrder = value; OnPropertyChanged("IndexOrder"); }
            }

            public ObservableCollection<CDistributorPortModel> ListDisPortModel
            {
                get { return m_listDisPortModel; }
                set { m_listDisPortModel = value; }
            }

            public ObservableCollection<ShapeBase> ListShapes
            {
                get { return m_listShapes; }
                set { m_listShapes = value; }
            }

            public ObservableCollection<InteractionModel> ListInteraction
            {
                get { return m_listInteraction; }
                set { m_listInteraction = value; }
            }

            public Size LoadSize
            {
                get { return m_loadSize; }
                set { m_loadSize = value; OnPropertyChanged("LoadSize"); }
            }

            public Size DisLoadSize
            {
                get { return m_disLoadSize; }
                set { m_disLoadSize = value; OnPropertyChanged("DisLoadSize"); }
            }

            /// <summary>
            /// Both sizes start at zero and all three collections exist from construction, so the
            /// methods see a null list only if a setter replaces one.
            /// </summary>
            public CMainPortData()
            {
                m_loadSize = new Size(0, 0);
                m_disLoadSize = new Size(0, 0);

                m_listDisPortModel = new ObservableCollection<CDistributorPortModel>();
                m_listShapes = new ObservableCollection<ShapeBase>();
                m_listInteraction = new ObservableCollection<InteractionModel>();
            }

            /// <summary>
            /// Adds the shapes in order and stamps each with the rotation first. The cast to byte
            /// keeps only the low eight bits of a value outside 0 to 255 in the default unchecked
            /// context. No distributor entries are added. Any exception is logged and returns
            /// false, and shapes added before it stay in the list.
            /// </summary>
            public bool AddShaps(int nOrder, int nRows, int nCols, List<ShapeBase> listShapes, int nRotation)
            {
                try
                {
                    for (int i = 0; i < listShapes.Count; ++i)
                    {
                        listShapes[i].Rotation = (byte)nRotation;

                        m_listShapes.Add(listShapes[i]);
                    }

                    return true;
                }
                catch
                {
                    Console.WriteLine("AddShaps-->Exception!");
                    return false;
                }
            }

            /// <summary>
            /// Adds each shape with the model's rotation and appends a distributor entry for it,
            /// calculated from that shape's current Index. Shape i and distributor entry i are
            /// therefore added in step. Any exception is logged and returns false.
            /// </summary>
            public bool AddShaps(int nOrder, int nRows, int nCols, List<ShapeBase> listShapes, CDistributorPortModel model)
            {
                try
                {
                    for (int i = 0; i < listShapes.Count; ++i)
                    {
                        listShapes[i].Rotation = (byte)model.Rotation;

                        m_listShapes.Add(listShapes[i]);

                        // A new object for each shape, built from the template model, so each
                        // entry can hold its own calculated info.
                        CDistributorPortModel dis = new CDistributorPortModel(model);
                        dis.CalculateDisInfo(listShapes[i].Index);

                        m_listDisPortModel.Add(dis);
                    }

                    return true;
                }
                catch
                {
                    Console.WriteLine("AddShaps-->Exception!");
                    return false;
                }
            }

            /// <summary>
            /// Removes only the shape at this position and leaves the wiring numbers of the rest
            /// untouched; RecaulteForDeleteC renumbers them. An out-of-range position throws inside
            /// the try and returns false.
            /// </summary>
            public bool DeleteShapeC(int nIndex)
            {
                try
                {
                    ListShapes.RemoveAt(nIndex);

                    return true;
                }
                catch
                {
                    Console.WriteLine("CMainPortData:DeleteShape-->Exception!");
                    return false;
                }
            }

            /// <summary>
            /// Removes the shape and its distributor entry at the same position so the two lists
            /// stay matched. An out-of-range position is caught and returns false.
            /// </summary>
            public bool DeleteShapeM(int nIndex)
            {
                try
                {
                    ListShapes.RemoveAt(nIndex);
                    ListDisPortModel.RemoveAt(nIndex);

                    return true;
                }
                catch
                {
                    Console.WriteLine("CMainPortData:DeleteShape-->Exception!");
                    return false;
                }
            }

            /// <summary>
            /// Renumbers the numbered shapes to 0..n-1, leaves -1 shapes alone, and sets
            /// m_nIndexOrder to n. Each Index becomes the position of its old value in the sorted
            /// list. With old numbers sorted to {0, 3, 5}, 3 becomes 1, 5 becomes 2, and the next
            /// number handed out is 3. An empty shape list resets the counter to 0 and returns
            /// false.
            /// </summary>
            public bool RecaulteForDeleteC()
            {
                if (m_listShapes.Count == 0)
                {
                    m_nIndexOrder = 0;
                    return false;
                }

                List<int> list = new List<int>();

                int nCounter = 0;

                for (int i = 0; i < m_listShapes.Count; ++i)
                {
                    if (m_listShapes[i].Index != -1)
                    {
                        nCounter++;
                        list.Add(m_listShapes[i].Index);
                    }
                }
                //排序
                CGlobalFunction.SelectSort_Positive(list);

                for (int i = 0; i < m_listShapes.Count; ++ i )
                {
                    for (int m = 0; m < list.Count; ++ m )
                    {
                        if (m_listShapes[i].Index != -1 && m_listShapes[i].Index == list[m])
                        {
                            m_listShapes[i].Index = m;
                        }
                    }
                }

                // nCounter is the number of shapes that have a number, so numbering resumes right
                // after the compacted range.
                m_nIndexOrder = nCounter;

                return true;
            }

            /// <summary>
            /// Does the same renumbering as RecaulteForDeleteC, then recalculates distributor info
            /// for the shapes whose number moved. ListDisPortModel must be matched to ListShapes by
            /// position for this to reach the right entries.
            /// </summary>
            public bool RecaulteForDeleteM()
            {
                if (m_listShapes.Count == 0)
                {
                    m_nIndexOrder = 0;
                    return false;
                }

                List<int> list = new List<int>();

                int nCounter = 0;

                for (int i = 0; i < m_listShapes.Count; ++i)
                {
                    if (m_listShapes[i].Index != -1)
                    {
                        nCounter++;
                        list.Add(m_listShapes[i].Index);
                    }
                }
                //排序
                CGlobalFunction.SelectSort_Positive(list);

                for (int i = 0; i < m_listShapes.Count; ++i)
                {
                    for (int m = 0; m < list.Count; ++m)
                    {
                        if (m_listShapes[i].Index != -1 && m_listShapes[i].Index == list[m])
                        {
                            m_listShapes[i].Index = m;
                        }
                    }
                }

                m_nIndexOrder = nCounter;

                //修改edit index
                if (list.Count > 0)
                {
                    // Finds the first gap in the old numbering, which is the first position whose
                    // sorted value differs from the position itself. With old numbers {0, 1, 3,
                    // 4}, list[2] is 3, so nStart is 2 and the shapes now numbered 2 and 3 are
                    // recalculated.
                    int nStart = -1;

                    for (nStart = 0; nStart < list[list.Count - 1]; ++nStart)
                    {
                        if (nStart != list[nStart])
                        {
                            break;
                        }
                    }
                    // If there is no gap before the last value, for example old numbers {0, 1, 2},
                    // no number moved, so no distributor info is recalculated.
                    if (nStart >= list[list.Count - 1])
                    {
                        return true;
                    }

                    // Index now holds the new number, so this picks every shape at or after the
                    // gap. Unnumbered shapes (-1) are never picked because nStart is at least 0.
                    for (int i = 0; i < m_listShapes.Count; ++i)
                    {
                        if (m_listShapes[i].Index >= nStart)
                        {
                            m_listDisPortModel[i].CalculateDisInfo(m_listShapes[i].Index);
                        }
                    }
                }
                

                return true;
            }

            /// <summary>
            /// Gives the shape the next wiring number and recalculates its distributor entry at the
            /// same position, if there is one. A shape that is not in ListShapes returns false
            /// without using up a number.
            /// </summary>
            public bool AddShapeIndex(ShapeBase shap)
            {
                int nIndex = m_listShapes.IndexOf(shap);

                if (nIndex == -1)
                {
                    return false;
                }

                // Post-increment: with m_nIndexOrder at 4, the shape gets 4 and the counter moves
                // to 5.
                m_listShapes[nIndex].Index = m_nIndexOrder++;

                //计算
                if (m_listDisPortModel != null && m_listDisPortModel.Count > nIndex)
                {
                    m_listDisPortModel[nIndex].CalculateDisInfo(m_listShapes[nIndex].Index);
                }
                
                return true;
            }

            /// <summary>
            /// Returns a row-major array of cNum*rNum wiring numbers counting up from nStartOrder;
            /// result[r * cNum + c] is the number for row r, column c. The mode picks the start
            /// corner and whether the path runs along rows or along columns. Modes outside 0 to 7
            /// return null, and a zero row or column count gives an empty array. The examples below
            /// use 2 rows, 3 columns and a start of 0.
            /// </summary>
            public int[] ConnectPhyAddrArray(int cNum, int rNum, int connectMode, int nStartOrder)
            {
                int[] result = new int[cNum * rNum];

                int nCounter = nStartOrder;

                //joint
                bool nJoint = false;

                switch (connectMode)
                { 
                    // Rows from row 0, with the first row running from column 0: row 0 = 0 1 2,
                    // row 1 = 5 4 3.
                    case 0:

                        for (int emR = 0; emR < rNum; ++emR)
                        {
                            for (int emC = 0; emC < cNum; ++emC)
                            {
                                int rSrc = 0;
                                int cSrc = 0;
                                if (nJoint)
                                {
                                    //反向
                                    rSrc = emR;
                                    cSrc = cNum - emC - 1;
                                }
                                else
                                {
                                    rSrc = emR;
                                    cSrc = emC;
                                }

                                result[rSrc * cNum + cSrc] = nCounter;
                                nCounter++;

                            }
                            nJoint = !nJoint;
                        }

                        break;

                    // Columns from column 0, with the first column running from row 0: row 0 = 0 3
                    // 4, row 1 = 1 2 5.
                    case 1:

                        for (int emC = 0; emC < cNum; ++emC)
                        {
                            for (int emR = 0; emR < rNum; ++emR)
                            {
                                int rSrc = 0;
                                int cSrc = 0;
                                if (nJoint)
                                {
                                    //反向
                                    rSrc = rNum - emR - 1;
                                    cSrc = emC;
                                }
                                else
                                {
                                    rSrc = emR;
                                    cSrc = emC;
                                }

                                result[rSrc * cNum + cSrc] = nCounter;
                                nCounter++;
                            }
                            nJoint = !nJoint;
                        }

                        break;

                    // Rows from row 0, with the first row running from the last column: row 0 = 2
                    // 1 0, row 1 = 3 4 5.
                    case 2:

                        for (int emR = 0; emR < rNum; ++emR)
                        {
                            for (int emC = 0; emC < cNum; ++emC)
                            {
                                int rSrc = 0;
                                int cSrc = 0;
                                if (nJoint)
                                {
                                    //反向
                                    rSrc = emR;
                                    cSrc = emC;
                                }
                                else
                                {
                                    rSrc = emR;
                                    cSrc = cNum - emC - 1;
                                }

                                result[rSrc * cNum + cSrc] = nCounter;
                                nCounter++;

                            }
                            nJoint = !nJoint;
                        }

                        break;

                    // Columns from the last column, with the first column running from row 0: row
                    // 0 = 4 3 0, row 1 = 5 2 1.
                    case 3:

                        for (int emC = 0; emC < cNum; ++emC)
                        {
                            for (int emR = 0; emR < rNum; ++emR)
                            {
                                int rSrc = 0;
                                int cSrc = 0;
                                if (nJoint)
                                {
                                    //反向
                                    rSrc = rNum - emR - 1;
                                    cSrc = cNum - emC - 1;
                                }
                                else
                                {
                                    rSrc = emR;
                                    cSrc = cNum - emC - 1;
                                }

                                result[rSrc * cNum + cSrc] = nCounter;
                                nCounter++;
                            }
                            nJoint = !nJoint;
                        }

                        break;

                    // Rows from the last row, with the first row running from column 0: row 0 = 5
                    // 4 3, row 1 = 0 1 2.
                    case 4:

                        for (int emR = 0; emR < rNum; ++emR)
                        {
                            for (int emC = 0; emC < cNum; ++emC)
                            {
                                int rSrc = 0;
                                int cSrc = 0;
                                if (nJoint)
                                {
                                    //反向
                                    rSrc = rNum - emR - 1;
                                    cSrc = cNum - emC - 1;
                                }
                                else
                                {
                                    rSrc = rNum - emR - 1;
                                    cSrc = emC;
                                }

                                result[rSrc * cNum + cSrc] = nCounter;
                                nCounter++;

                            }
                            nJoint = !nJoint;
                        }

                        break;

                    // Columns from column 0, with the first column running from the last row: row
                    // 0 = 1 2 5, row 1 = 0 3 4.
                    case 5:

                        for (int emC = 0; emC < cNum; ++emC)
                        {
                            for (int emR = 0; emR < rNum; ++emR)
                            {
                                int rSrc = 0;
                                int cSrc = 0;
                                if (nJoint)
                                {
                                    //反向
                                    rSrc = emR;
                                    cSrc = emC;
                                }
                                else
                                {
                                    rSrc = rNum - emR - 1;
                                    cSrc = emC;
                                }

                                result[rSrc * cNum + cSrc] = nCounter;
                                nCounter++;
                            }
                            nJoint = !nJoint;
                        }

                        break;

                    // Rows from the last row, with the first row running from the last column: row
                    // 0 = 3 4 5, row 1 = 2 1 0.
                    case 6:

                        for (int emR = 0; emR < rNum; ++emR)
                        {
                            for (int emC = 0; emC < cNum; ++emC)
                            {
                                int rSrc = 0;
                                int cSrc = 0;
                                if (nJoint)
                                {
                                    //反向
                                    rSrc = rNum - emR - 1;
                                    cSrc = emC;
                                }
                                else
                                {
                                    rSrc = rNum - emR - 1;
                                    cSrc = cNum - emC - 1;
                                }

                                result[rSrc * cNum + cSrc] = nCounter;
                                nCounter++;

                            }
                            nJoint = !nJoint;
                        }

                        break;

                    // Columns from the last column, with the first column running from the last
                    // row: row 0 = 5 2 1, row 1 = 4 3 0.
                    case 7:

                        for (int emC = 0; emC < cNum; ++emC)
                        {
                            for (int emR = 0; emR < rNum; ++emR)
                            {
                                int rSrc = 0;
                                int cSrc = 0;
                                if (nJoint)
                                {
                                    //反向
                                    rSrc = emR;
                                    cSrc = cNum - emC - 1;
                                }
                                else
                                {
                                    rSrc = rNum - emR - 1;
                                    cSrc = cNum - emC - 1;
                                }

                                result[rSrc * cNum + cSrc] = nCounter;
                                nCounter++;
                            }
                            nJoint = !nJoint;
                        }

                        break;

                    default:
                        return null;
                }

                return result;
            }

            /// <summary>
            /// Takes back the most recently given number. The first shape whose Index equals
            /// m_nIndexOrder - 1 is set back to -1 and returned, and the counter steps down but
            /// never below 0. If no shape holds that number, null is returned and the counter is
            /// unchanged.
            /// </summary>
            public ShapeBase UndoShapeIndex()
            { 
                ShapeBase result = null;

                bool nGet = false;
                for (int i = 0; i < m_listShapes.Count; ++i)
                {
                    if (m_nIndexOrder > 0 && m_listShapes[i].Index == m_nIndexOrder - 1)
                    {
                        m_listShapes[i].Index = -1;
                        nGet = true;

                        result = m_listShapes[i];
                        break;
                    }
                }

                if (nGet && m_nIndexOrder > 0)
                {
                    m_nIndexOrder--;
                }

                return result;
            }
            /// <summary>
            /// Numbers the given shapes in bulk from their positions. Each shape's location goes
            /// into a COrderAssist and into X and Y lists. The lists are sorted in the direction
            /// the mode needs, and repeated values are dropped through a HashSet. The distinct X
            /// and Y values then go, with the current counter, to the matching
            /// CCalculateOrder.ConnectOrder_N, whose return value becomes the new m_nIndexOrder. An
            /// nOrder outside 0 to 7 does nothing.
            /// </summary>
            public void CalculateConnectOrder(List<ShapeBase> shapes, int nOrder)
            { 
                List<COrderAssist> listAssists = new List<COrderAssist>();

                List<int> listX = new List<int>();
                List<int> listY = new List<int>();
                for (int i = 0; i < shapes.Count; ++i)
                {
                    COrderAssist assist = new COrderAssist();
                    assist.m_ptLocation = new Point(shapes[i].Location.X, shapes[i].Location.Y);

                    listAssists.Add(assist);
                    
                    listX.Add(shapes[i].Location.X);
                    listY.Add(shapes[i].Location.Y);
                }

                switch (nOrder)
                { 
                    case 0:

                        // Repeated coordinates collapse in the sets, so the arrays hold one entry
                        // per distinct value. Shapes at X 0, 0 and 64 give an arrC of length 2.
                        CGlobalFunction.SelectSort_Positive(listX);
                        CGlobalFunction.SelectSort_Positive(listY);
                        HashSet<int> CX = new HashSet<int>(listX);
                        HashSet<int> CY = new HashSet<int>(listY);

                        int[] arrC;
                        int[] arrR;
                        arrC = new int[CX.Count];
                        arrR = new int[CY.Count];
                        CX.CopyTo(arrC);
                        CY.CopyTo(arrR);
                        //calculte
                        m_nIndexOrder = CCalculateOrder.ConnectOrder_0(listAssists, shapes, arrC, arrR, m_nIndexOrder);

                        break;

                    case 1:

                        CGlobalFunction.SelectSort_Positive(listX);
                        CGlobalFunction.SelectSort_Positive(listY);
                        HashSet<int> CX1 = new HashSet<int>(listX);
                        HashSet<int> CY1 = new HashSet<int>(listY);

                        int[] arrC1;
                        int[] arrR1;
                        arrC1 = new int[CX1.Count];
                        arrR1 = new int[CY1.Count];
                        CX1.CopyTo(arrC1);
                        CY1.CopyTo(arrR1);
                        //calculte
                        m_nIndexOrder = CCalculateOrder.ConnectOrder_1(listAssists, shapes, arrC1, arrR1, m_nIndexOrder);

                        break;

                    case 2:

                        CGlobalFunction.SelectSort_Positive(listX);
                        CGlobalFunction.SelectSort_Positive(listY);
                        HashSet<int> CX2 = new HashSet<int>(listX);
                        HashSet<int> CY2 = new HashSet<int>(listY);

                        int[] arrC2;
                        int[] arrR2;
                        arrC2 = new int[CX2.Count];
                        arrR2 = new int[CY2.Count];
                        CX2.CopyTo(arrC2);
                        CY2.CopyTo(arrR2);
                        //calculte
                        m_nIndexOrder = CCalculateOrder.ConnectOrder_2(listAssists, shapes, arrC2, arrR2, m_nIndexOrder);

                        break;

                    case 3:

                        // Cases 3 and 7 sort X with SelectSort_Reverse, and cases 4 and 6 sort Y
                        // with it; every other sort here uses SelectSort_Positive.
                        CGlobalFunction.SelectSort_Reverse(listX);
                        CGlobalFunction.SelectSort_Positive(listY);
                        HashSet<int> CX3 = new HashSet<int>(listX);
                        HashSet<int> CY3 = new HashSet<int>(listY);

                        int[] arrC3;
                        int[] arrR3;
                        arrC3 = new int[CX3.Count];
                        arrR3 = new int[CY3.Count];
                        CX3.CopyTo(arrC3);
                        CY3.CopyTo(arrR3);
                        //calculte
                        m_nIndexOrder = CCalculateOrder.ConnectOrder_3(listAssists, shapes, arrC3, arrR3, m_nIndexOrder);

                        break;

                    case 4:

                        CGlobalFunction.SelectSort_Positive(listX);
                        CGlobalFunction.SelectSort_Reverse(listY);
                        HashSet<int> CX4 = new HashSet<int>(listX);
                        HashSet<int> CY4 = new HashSet<int>(listY);

                        int[] arrC4;
                        int[] arrR4;
                        arrC4 = new int[CX4.Count];
                        arrR4 = new int[CY4.Count];
                        CX4.CopyTo(arrC4);
                        CY4.CopyTo(arrR4);
                        //calculte
                        m_nIndexOrder = CCalculateOrder.ConnectOrder_4(listAssists, shapes, arrC4, arrR4, m_nIndexOrder);

                        break;

                    case 5:

                        CGlobalFunction.SelectSort_Positive(listX);
                        CGlobalFunction.SelectSort_Positive(listY);
                        HashSet<int> CX5 = new HashSet<int>(listX);
                        HashSet<int> CY5 = new HashSet<int>(listY);

                        int[] arrC5;
                        int[] arrR5;
                        arrC5 = new int[CX5.Count];
                        arrR5 = new int[CY5.Count];
                        CX5.CopyTo(arrC5);
                        CY5.CopyTo(arrR5);
                        //calculte
                        m_nIndexOrder = CCalculateOrder.ConnectOrder_5(listAssists, shapes, arrC5, arrR5, m_nIndexOrder);

                        break;

                    case 6:

                        CGlobalFunction.SelectSort_Positive(listX);
                        CGlobalFunction.SelectSort_Reverse(listY);
                        HashSet<int> CX6 = new HashSet<int>(listX);
                        HashSet<int> CY6 = new HashSet<int>(listY);

                        int[] arrC6;
                        int[] arrR6;
                        arrC6 = new int[CX6.Count];
                        arrR6 = new int[CY6.Count];
                        CX6.CopyTo(arrC6);
                        CY6.CopyTo(arrR6);
                        //calculte
                        m_nIndexOrder = CCalculateOrder.ConnectOrder_6(listAssists, shapes, arrC6, arrR6, m_nIndexOrder);

                        break;

                    case 7:

                        CGlobalFunction.SelectSort_Reverse(listX);
                        CGlobalFunction.SelectSort_Positive(listY);
                        HashSet<int> CX7 = new HashSet<int>(listX);
                        HashSet<int> CY7 = new HashSet<int>(listY);

                        int[] arrC7;
                        int[] arrR7;
                        arrC7 = new int[CX7.Count];
                        arrR7 = new int[CY7.Count];
                        CX7.CopyTo(arrC7);
                        CY7.CopyTo(arrR7);
                        //calculte
                        m_nIndexOrder = CCalculateOrder.ConnectOrder_7(listAssists, shapes, arrC7, arrR7, m_nIndexOrder);

                        break;
                }
            }
        }
    }
}
