/*
 * Builds drug stock bills of four kinds (purchase receipt, sales return receipt, purchase return,
 * retail sale) and uploads them to the supervision platform, and also offers a partner lookup, a
 * single-code detail lookup, notice polling and an error log writer. Each upload first calls
 * QueryBatchCodeInfo, which refills the instance's code list, product list and product type from
 * the platform and stops the upload on any failing code. The upload then wraps a new bill in
 * InOutStoreD and stamps a version and check value through DataEncrypt. It serializes the bill to
 * XML, Base64-encodes it into a PhoneUploadInBillInfoService request with one descriptive record,
 * and sends it with SaveEntity. Every service call reports through the shared rr field: GetEntity
 * fills it by reference and SaveEntity's result replaces it. Uploads turn rr into "" or an error
 * message, while the lookups return rr itself.
 */
using DrugSupervise.Entity.Models;
using DrugSupervise.Entity.Models.RetailInOutStore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using DrugSupervise.BLL;
using DrugSupervise.Entity.Models.RIOS.RecvFact;
using DrugSupervise.Entity.Models.RIOS;
using DrugSupervise.Entity.Models.RI_R;
using DrugSupervise.Entity.Models.RI;
using DrugSupervise.Entity.Models.RG;
using DrugSupervise.Entity.Models.PI;
using DrugSupervise.AppCode;

namespace DrugSupervise.Service
{
    /// <summary>
    /// 自动上传类1：供PC在线版本使用
    /// </summary>
    class AutoUpload1
    {
        #region 定义
        /// <summary>
        /// Filled only by QueryBatchCodeInfo, which empties it first, so every upload sends the
        /// products of its own bill's code query.
        /// </summary>
        private List<PhysicInfo> physicInfoList = new List<PhysicInfo>();
        /// <summary>
        /// Holds every code of the last query, failing ones included. An upload reaches its bill
        /// only when that query reported no failure.
        /// </summary>
        private List<CodeInfo> codeInfoList = new List<CodeInfo>();

        /// <summary>
        /// Reset to empty by each query; stays empty when no product in it has status "0".
        /// </summary>
        private string physicType = "";

        /// <summary>
        /// Shared result of the most recent service call on this object. GetEntity fills it through
        /// ref and SaveEntity's return value replaces it, so each method reads retCode right after
        /// its own call. GetPartnerSeqNo and GetCodeInfo hand back the object this field holds.
        /// </summary>
        ReturnResult rr = new ReturnResult();

        #endregion

        #region 单据上传
        /// <summary>
        /// 采购进货单上传
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="BillName"></param>
        /// <param name="FromCorpID"></param>
        /// <param name="FromCorpName"></param>
        /// <param name="CodeList"></param>
        /// <returns></returns>
        public string Upload102(string BillID, string BillName, string FromCorpID, string FromCorpName, string CodeList, string ActDate)
        {
            // Has to run before the bill is built, because it refills codeInfoList, physicInfoList
            // and physicType, which the lines below read. Any non-empty result, whether a list of
            // failing codes or a service message, is returned unchanged and nothing is uploaded.
            string result = QueryBatchCodeInfo(CodeList);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }
            
            //单据实体
            PurchaseInStore oriEntity = new PurchaseInStore()
            {
                Event = new DrugSupervise.Entity.Models.PI.Event()
                {
                    Bill = new DrugSupervise.Entity.Models.PI.Bill()
                    {
                        DataField = new DrugSupervise.Entity.Models.PI.DataField()
                        {
                            Data = new List<DrugSupervise.Entity.Models.PI.Data>()
                        }
                    }
                },
            };

            // Only ObjType, the bill itself, is serialized into the XML file. Some wrapper fields
            // (product type, partner name, version, check value) are copied into the descriptive
            // record built further down instead.
            InOutStoreD<PurchaseInStore> entity = new InOutStoreD<PurchaseInStore>();
            entity.ObjType = oriEntity;

            entity.ObjType.Event.ID = "StockIn";
            entity.ObjType.Event.Bill.CorpOrderID = BillID;
            entity.ObjType.Event.Bill.Name = BillName;
            entity.ObjType.Event.Bill.ActDate = ActDate;
            entity.ObjType.Event.Bill.FromCorpID = FromCorpID;
            entity.ObjType.Event.Bill.Actor = Setting.OperUserName;
            entity.ObjType.Event.Bill.ToCorpID = "";
            entity.ObjType.Event.Bill.BillID = BillID;
            entity.ObjType.Event.Bill.Comment = "";
            // One data row per queried code, in the order the service returned them. Failing codes
            // cannot reach this point because the query result above ends the upload.
            entity.ObjType.Event.Bill.DataField.Data = codeInfoList.Select(item => new DrugSupervise.Entity.Models.PI.Data() { Code = item.Code,UpperCorpOrderID = "" }).ToList();

            entity.BillNo = BillID;
            entity.UpdateTime = DateTime.Now;
            entity.FromCorpName = FromCorpName;
            // physicType holds the type of the last product in the query whose status was "0".
            entity.PhysicType = physicType;
            entity.PhysicInfo = physicInfoList;

            // Has to come after BillNo is assigned, because the check value is hashed from BillNo,
            // and before the record below, which copies Version and CheckValue.
            DataEncrypt(entity);

            //序列化实体模型
            string txtXMLContent = DrugSupervise.BLL.Common.XmlSerialize(entity.ObjType);

            //构造服务接口实体模型
            PhoneUploadInBillInfoService uploadInbillInfo = new PhoneUploadInBillInfoService();
            // The serialized bill travels as Base64 text in fileContent.
            uploadInbillInfo.fileContent = StringToX.ConverStringToX(XType.Base64, txtXMLContent);

            uploadInbillInfo.uploadInBillInfo = new List<uploadInBillInfo>();
            uploadInBillInfo tmpUploadInBillInfo = new uploadInBillInfo();
            tmpUploadInBillInfo.bigFileName = "";
            tmpUploadInBillInfo.dealDate = "";
            tmpUploadInBillInfo.dealFlag = "";
            tmpUploadInBillInfo.storeInOutSeqNo = "";
            tmpUploadInBillInfo.PartnerName = "";
            tmpUploadInBillInfo.entSeqNoRecv = "";
            tmpUploadInBillInfo.partnerIdPartner = "";

            // On this bill the partner sends and this enterprise receives: partnerIdSend is the
            // supplier ID from the caller, partnerIdRecv is RefEntSeqNo, and the supplier's name
            // goes into entSeqNoSend.
            tmpUploadInBillInfo.crtDate = entity.ObjType.Event.Bill.ActDate;
            tmpUploadInBillInfo.dataType = BillName;
            tmpUploadInBillInfo.drugType = entity.PhysicType;
            tmpUploadInBillInfo.entSeqNo = Setting.RefEntSeqNo;
            tmpUploadInBillInfo.entSeqNoSend = entity.FromCorpName;
            tmpUploadInBillInfo.entStoreInOutId = entity.ObjType.Event.Bill.CorpOrderID;
            tmpUploadInBillInfo.operIcCode = Setting.OperIcCode;
            tmpUploadInBillInfo.operIcName = Setting.OperUserName;
            tmpUploadInBillInfo.partnerIdRecv = Setting.RefEntSeqNo;
            tmpUploadInBillInfo.partnerIdSend = entity.ObjType.Event.Bill.FromCorpID;
            tmpUploadInBillInfo.storeInOutDate = entity.ObjType.Event.Bill.ActDate;
            // The upload file name is built from the bill kind and the caller's bill number.
            tmpUploadInBillInfo.uploadFileName = Common.GetXmlFileName(InOutTypeEnum.购进入库单, entity.ObjType.Event.Bill.CorpOrderID);
            // uploadFlag and operFlag are both "2" in every upload method of this class.
            tmpUploadInBillInfo.uploadFlag = "2";
            tmpUploadInBillInfo.version = entity.Version;
            tmpUploadInBillInfo.checkValue = entity.CheckValue;

            uploadInbillInfo.operFlag = "2";
            uploadInbillInfo.uploadInBillInfo.Add(tmpUploadInBillInfo);

            //调用WCF提交数据
            rr= DrugSupervise.BLL.Common.SaveEntity(uploadInbillInfo);
            // retCode "0" means success and is turned into "", which matches the query's
            // convention that an empty string means no error. Any other code returns the service's
            // message.
            if (rr.retCode == "0")
            {
                return "";
            }
            else
            {
                return rr.retMessage;
            }

        }

        /// <summary>
        /// 销货退回单据上传
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="BillName"></param>
        /// <param name="CodeList"></param>
        /// <returns></returns>
        public string Upload103(string BillID, string BillName, string CodeList, string ActDate)
        {
            // The code query must fill the shared lists first, and any error it reports ends the
            // upload before a bill is built.
            string result = QueryBatchCodeInfo(CodeList);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            //单据实体
            ReturnInStore oriEntity = new ReturnInStore()
            {
                Event = new DrugSupervise.Entity.Models.RI.Event()
                {
                    Bill = new DrugSupervise.Entity.Models.RI.Bill()
                    {
                        DataField = new DrugSupervise.Entity.Models.RI.DataField()
                        {
                            Data = new List<DrugSupervise.Entity.Models.RI.Data>()
                        }
                    }
                },
            };

            InOutStoreD<ReturnInStore> entity = new InOutStoreD<ReturnInStore>();
            entity.ObjType = oriEntity;

            entity.ObjType.Event.ID = "StockIn";
            entity.ObjType.Event.Bill.CorpOrderID = BillID;
            entity.ObjType.Event.Bill.Name = BillName;
            // Return type and return reason are fixed values and are not taken from the caller.
            entity.ObjType.Event.Bill.ReturnType = "6";
            entity.ObjType.Event.Bill.ReturnCase = "其他";
            entity.ObjType.Event.Bill.ActDate = ActDate;
            entity.ObjType.Event.Bill.Actor = Setting.OperUserName;
            entity.ObjType.Event.Bill.ToCorpID = "";
            entity.ObjType.Event.Bill.BillID = BillID;
            entity.ObjType.Event.Bill.Comment = "";
            // Every code row gets the same fixed customer ID and ID type instead of values
            // supplied by the caller.
            entity.ObjType.Event.Bill.DataField.Data = codeInfoList.Select(item => new DrugSupervise.Entity.Models.RI.Data() { Code = item.Code, CustomerID = "1", CustomerIDType = "9" }).ToList();

            entity.BillNo = BillID;
            entity.UpdateTime = DateTime.Now;
            // Buyer type and both names are fixed literals as well. FromCorpName is not passed on
            // here, since entSeqNoSend is set blank below.
            entity.BuyyerType = "1";
            entity.CustomerName = "9  1";
            entity.FromCorpName = "9  1";
            entity.PhysicType = physicType;
            entity.PhysicInfo = physicInfoList;

            // Placed after BillNo is assigned so the check value is hashed from this bill's
            // number.
            DataEncrypt(entity);

            //序列化实体模型
            string txtXMLContent = DrugSupervise.BLL.Common.XmlSerialize(entity.ObjType);

            //构造服务接口实体模型
            PhoneUploadInBillInfoService uploadInbillInfo = new PhoneUploadInBillInfoService();
            uploadInbillInfo.fileContent = StringToX.ConverStringToX(XType.Base64, txtXMLContent);

            uploadInbillInfo.uploadInBillInfo = new List<uploadInBillInfo>();
            uploadInBillInfo tmpUploadInBillInfo = new uploadInBillInfo();
            tmpUploadInBillInfo.bigFileName = "";
            tmpUploadInBillInfo.storeInOutSeqNo = "";
            tmpUploadInBillInfo.PartnerName = "";
            tmpUploadInBillInfo.dealDate = "";
            tmpUploadInBillInfo.dealFlag = "";
            tmpUploadInBillInfo.entSeqNoRecv = "";
            tmpUploadInBillInfo.entSeqNoSend = "";
            tmpUploadInBillInfo.partnerIdPartner = "";

            // FromCorpID is not assigned on this bill, so partnerIdSend carries the Bill type's
            // initial value. This enterprise appears as the receiver through partnerIdRecv.
            tmpUploadInBillInfo.partnerIdSend = entity.ObjType.Event.Bill.FromCorpID;
            tmpUploadInBillInfo.crtDate = entity.ObjType.Event.Bill.ActDate;
            tmpUploadInBillInfo.dataType = BillName;
            tmpUploadInBillInfo.drugType = entity.PhysicType;
            tmpUploadInBillInfo.entSeqNo = Setting.RefEntSeqNo;
            tmpUploadInBillInfo.entStoreInOutId = entity.ObjType.Event.Bill.CorpOrderID;
            tmpUploadInBillInfo.operIcCode = Setting.OperIcCode;
            tmpUploadInBillInfo.operIcName = Setting.OperUserName;
            tmpUploadInBillInfo.partnerIdRecv = Setting.RefEntSeqNo;
            tmpUploadInBillInfo.storeInOutDate = entity.ObjType.Event.Bill.ActDate;
            // The file name uses the sales-return receipt kind together with the caller's bill
            // number.
            tmpUploadInBillInfo.uploadFileName = Common.GetXmlFileName(InOutTypeEnum.销货退回入库单, entity.ObjType.Event.Bill.CorpOrderID);
            tmpUploadInBillInfo.uploadFlag = "2";
            tmpUploadInBillInfo.version = entity.Version;
            tmpUploadInBillInfo.checkValue = entity.CheckValue;

            uploadInbillInfo.operFlag = "2";
            uploadInbillInfo.uploadInBillInfo.Add(tmpUploadInBillInfo);

            //调用WCF提交数据
            rr = DrugSupervise.BLL.Common.SaveEntity(uploadInbillInfo);
            // Success becomes "", and any other return code yields the service's message.
            if (rr.retCode == "0")
            {
                return "";
            }
            else
            {
                return rr.retMessage;
            }
        }

        /// <summary>
        /// 采购退回单据上传
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="BillName"></param>
        /// <param name="ToCorpID"></param>
        /// <param name="ToCorpName"></param>
        /// <param name="CodeList"></param>
        /// <param name="ActDate"></param>
        /// <returns></returns>
        public string Upload202(string BillID, string BillName, string ToCorpID, string ToCorpName, string CodeList, string ActDate)
        {
            // Refills the shared code and product state for this bill. A failing code or a service
            // error is returned before anything is built.
            string result = QueryBatchCodeInfo(CodeList);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            //单据实体
            ReturnOutStore oriEntity = new ReturnOutStore()
            {
                Event = new DrugSupervise.Entity.Models.RI_R.Event()
                {
                    Bill = new DrugSupervise.Entity.Models.RI_R.Bill()
                    {
                        DataField = new DrugSupervise.Entity.Models.RI_R.DataField()
                        {
                            Data = new List<DrugSupervise.Entity.Models.RI_R.Data>()
                        }
                    }
                },
            };

            InOutStoreD<ReturnOutStore> entity = new InOutStoreD<ReturnOutStore>();
            entity.ObjType = oriEntity;

            // Event ID is StockOut here, as for the retail upload, while both inbound uploads use
            // StockIn.
            entity.ObjType.Event.ID = "StockOut";
            entity.ObjType.Event.Bill.CorpOrderID = BillID;
            entity.ObjType.Event.Bill.InCorpOrderID = "";
            entity.ObjType.Event.Bill.ToCorpID = ToCorpID;
            entity.ObjType.Event.Bill.Name = BillName;
            entity.ObjType.Event.Bill.ActDate = ActDate;
            entity.ObjType.Event.Bill.Actor = Setting.OperUserName;
            entity.ObjType.Event.Bill.ReturnType = "6";
            entity.ObjType.Event.Bill.ReturnCase = "其他";
            entity.ObjType.Event.Bill.BillID = BillID;
            entity.ObjType.Event.Bill.Comment = "";
            // Rows carry only the code, with no customer fields.
            entity.ObjType.Event.Bill.DataField.Data = codeInfoList.Select(item => new DrugSupervise.Entity.Models.RI_R.Data() { Code = item.Code }).ToList();
            
            entity.BillNo = BillID;
            // The receiving partner's name is stored as CustomerName on the wrapper and also sent
            // as PartnerName in the record.
            entity.CustomerName = ToCorpName;
            entity.UpdateTime = DateTime.Now;
            entity.PhysicType = physicType;
            entity.PhysicInfo = physicInfoList;

            // Stamps Version and CheckValue from the BillNo set just above, before the record
            // copies them.
            DataEncrypt(entity);

            //序列化实体模型
            string txtXMLContent = DrugSupervise.BLL.Common.XmlSerialize(entity.ObjType);

            //构造服务接口实体模型
            PhoneUploadInBillInfoService uploadInbillInfo = new PhoneUploadInBillInfoService();
            uploadInbillInfo.fileContent = StringToX.ConverStringToX(XType.Base64, txtXMLContent);

            uploadInbillInfo.uploadInBillInfo = new List<uploadInBillInfo>();
            uploadInBillInfo tmpUploadInBillInfo = new uploadInBillInfo();

            tmpUploadInBillInfo.crtDate = entity.ObjType.Event.Bill.ActDate;
            tmpUploadInBillInfo.dataType = BillName;
            tmpUploadInBillInfo.drugType = entity.PhysicType;
            tmpUploadInBillInfo.entSeqNo = Setting.RefEntSeqNo;
            tmpUploadInBillInfo.entSeqNoRecv = "";
            tmpUploadInBillInfo.entSeqNoSend = "";
            tmpUploadInBillInfo.entStoreInOutId = entity.ObjType.Event.Bill.CorpOrderID;
            tmpUploadInBillInfo.operIcCode = Setting.OperIcCode;
            tmpUploadInBillInfo.operIcName = Setting.OperUserName;
            tmpUploadInBillInfo.partnerIdPartner = "";
            // Direction is the reverse of the purchase upload: this enterprise (RefEntSeqNo)
            // sends, and the caller's ToCorpID receives.
            tmpUploadInBillInfo.partnerIdRecv = ToCorpID;
            tmpUploadInBillInfo.partnerIdSend = Setting.RefEntSeqNo;
            tmpUploadInBillInfo.PartnerName = ToCorpName;
            tmpUploadInBillInfo.storeInOutDate = entity.ObjType.Event.Bill.ActDate;
            // Comment was set to "" above, so the note sent is always empty.
            tmpUploadInBillInfo.note = entity.ObjType.Event.Bill.Comment;
            tmpUploadInBillInfo.storeInOutSeqNo = "";
            // The file name is built from this bill kind's enum value and the caller's bill
            // number.
            tmpUploadInBillInfo.uploadFileName = Common.GetXmlFileName(InOutTypeEnum.销货退回出库单, entity.ObjType.Event.Bill.CorpOrderID);
            tmpUploadInBillInfo.uploadFlag = "2";

            // Both values come from DataEncrypt and must be read after it has run.
            tmpUploadInBillInfo.version = entity.Version;
            tmpUploadInBillInfo.checkValue = entity.CheckValue;

            uploadInbillInfo.operFlag = "2";
            uploadInbillInfo.uploadInBillInfo.Add(tmpUploadInBillInfo);

            //调用WCF提交数据
            rr = DrugSupervise.BLL.Common.SaveEntity(uploadInbillInfo);
            // A return code of "0" gives "", and anything else gives the service's message.
            if (rr.retCode == "0")
            {
                return "";
            }
            else
            {
                return rr.retMessage;
            }
        }

        /// <summary>
        ///  药品零售
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="BillName"></param>
        /// <param name="Customer_ID"></param>
        /// <param name="Customer_IDType"></param>
        /// <param name="CodeList"></param>
        /// <param name="ActDate"></param>
        /// <returns></returns>
        public string Upload321(string BillID, string BillName, string Customer_ID, string Customer_IDType, string CodeList, string ActDate)
        {
            #region 调查询接口，反查所有码的信息
            // Looks up every scanned code first. Its error text, if any, is what the caller
            // receives, and no bill is built.
            string result = QueryBatchCodeInfo(CodeList);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }
            #endregion

            #region 调WebService接口，上传单据信息

            //单据实体
            GetDrugOutStore oriEntity = new GetDrugOutStore()
            {
                Event = new DrugSupervise.Entity.Models.RG.Event()
                {
                    Bill = new DrugSupervise.Entity.Models.RG.Bill()
                    {
                        DataField = new DrugSupervise.Entity.Models.RG.DataField()
                        {
                            Data = new List<DrugSupervise.Entity.Models.RG.Data>()
                        }
                    }
                },
            };

            InOutStoreD<GetDrugOutStore> entity = new InOutStoreD<GetDrugOutStore>();
            entity.ObjType = oriEntity;

            // Event ID is StockOut, because a retail sale takes stock out of this enterprise.
            entity.ObjType.Event.ID = "StockOut";
            entity.ObjType.Event.Bill.CorpOrderID = BillID;
            entity.ObjType.Event.Bill.Name = BillName;
            entity.ObjType.Event.Bill.ActDate = ActDate;
            entity.ObjType.Event.Bill.Actor = Setting.OperUserName;
            entity.ObjType.Event.Bill.BillID = BillID;
            entity.ObjType.Event.Bill.Comment = "";
            // Every row carries the caller's customer ID and ID type, so one retail bill records a
            // single customer for all its codes.
            entity.ObjType.Event.Bill.DataField.Data = codeInfoList.Select(item => new DrugSupervise.Entity.Models.RG.Data() { Code = item.Code, CustomerID = Customer_ID, CustomerIDType = Customer_IDType }).ToList();


            entity.BillNo = BillID;
            entity.UpdateTime = DateTime.Now;
            entity.PhysicInfo = physicInfoList;
            // Type of the last product with status "0" in the query, or "" when none had that
            // status.
            entity.PhysicType = physicType;

            // Stamps Version and CheckValue; the BillNo used for the hash is assigned just above.
            DataEncrypt(entity);

            //序列化实体模型
            string txtXMLContent = DrugSupervise.BLL.Common.XmlSerialize(entity.ObjType);

            //构造服务接口实体模型
            PhoneUploadInBillInfoService uploadInbillInfo = new PhoneUploadInBillInfoService();
            uploadInbillInfo.fileContent = StringToX.ConverStringToX(XType.Base64, txtXMLContent);

            uploadInbillInfo.uploadInBillInfo = new List<uploadInBillInfo>();
            uploadInBillInfo tmpUploadInBillInfo = new uploadInBillInfo();

            tmpUploadInBillInfo.crtDate = entity.ObjType.Event.Bill.ActDate;
            tmpUploadInBillInfo.dataType = BillName;
            tmpUploadInBillInfo.drugType = entity.PhysicType;
            tmpUploadInBillInfo.entSeqNo = Setting.RefEntSeqNo;
            tmpUploadInBillInfo.entSeqNoRecv = "";
            tmpUploadInBillInfo.entSeqNoSend = "";
            tmpUploadInBillInfo.entStoreInOutId = entity.ObjType.Event.Bill.CorpOrderID;
            tmpUploadInBillInfo.operIcCode = Setting.OperIcCode;
            tmpUploadInBillInfo.operIcName = Setting.OperUserName;
            tmpUploadInBillInfo.partnerIdPartner = "";
            tmpUploadInBillInfo.partnerIdRecv = "";
            // This enterprise sends and no receiving partner ID is given, so the buyer is
            // identified only through PartnerName.
            tmpUploadInBillInfo.partnerIdSend = Setting.RefEntSeqNo;
            // Finds the card-type entry in Common.GetCardType whose key equals Customer_IDType and
            // joins its value to the ID with a dash. For example, a key whose value is L with ID
            // 123 gives "L-123".
            tmpUploadInBillInfo.PartnerName = Common.GetCardType.FirstOrDefault(p => p.Key == Customer_IDType).Value.ToString() + "-" + Customer_ID;
            tmpUploadInBillInfo.storeInOutDate = entity.ObjType.Event.Bill.ActDate;
            tmpUploadInBillInfo.storeInOutSeqNo = "";
            tmpUploadInBillInfo.uploadFlag = "2";
            // The file name uses the retail sales outbound kind and the caller's bill number.
            tmpUploadInBillInfo.uploadFileName = Common.GetXmlFileName(InOutTypeEnum.零售厂家药品销售出库单, entity.ObjType.Event.Bill.CorpOrderID);

            tmpUploadInBillInfo.version = entity.Version;
            tmpUploadInBillInfo.checkValue = entity.CheckValue;

            uploadInbillInfo.operFlag = "2";
            uploadInbillInfo.uploadInBillInfo.Add(tmpUploadInBillInfo);

            //调用WCF提交数据
            rr = DrugSupervise.BLL.Common.SaveEntity(uploadInbillInfo);
            // Maps the service result to the class convention: "" on success, otherwise the
            // service's message.
            if (rr.retCode == "0")
            {
                return "";
            }
            else
            {
                return rr.retMessage;
            }
            #endregion
        }


        #endregion
        #region 公用
        /// <summary>
        /// Checks a comma-separated list of codes against the platform in one request and records
        /// the results in the instance fields. Returns "" when every code has status "0", a list of
        /// the failing codes when any does not, or the service message when the request itself
        /// fails. Each query starts from empty lists; codes are recorded even when they fail, so
        /// the lists are already filled by the time an error is returned.
        /// </summary>
        public string QueryBatchCodeInfo(string CodeList)
        {
            // Resetting all three first keeps an earlier query's results out of this one,
            // including when the service call below fails and returns early.
            physicInfoList.Clear();
            codeInfoList.Clear();
            physicType = "";

            QueryBillScanCodeInfoListService queryBillScanCodeInfoListService = new QueryBillScanCodeInfoListService();

            // The service splits CodeList on the comma declared in splitChar, so codes are
            // expected to be joined by commas.
            queryBillScanCodeInfoListService.codes = CodeList;
            queryBillScanCodeInfoListService.splitChar = ",";

            // Success or failure is reported through rr, which is read next. The returned object
            // is only used when retCode is "0".
            QueryBillScanCodeInfoListServiceObj queryBillScanCodeInfoListServiceObj =
                 DrugSupervise.BLL.Common.GetEntity<QueryBillScanCodeInfoListServiceObj>(queryBillScanCodeInfoListService, ref rr);

            if (rr.retCode == "0")
            {
                // The response is grouped by product: each entry holds that product's codes and,
                // when present, its production details.
                List<CodeProduceInfoList> codeProduceInfoList = queryBillScanCodeInfoListServiceObj.codeProduceInfoList;

                // Collects failing codes as a comma list. For example, codes A (status "0"), B
                // (status "3") and C (status "1") give "B,C", and the message then ends with
                // "(B,C)".
                string errorCode = "";

                codeProduceInfoList.ForEach(q =>
                    {
                        // A PhysicInfo is created for every product group, but it is kept only
                        // when the group's production details exist with status "0". Its CodeInfo
                        // list still holds all of the group's codes.
                        PhysicInfo info = new PhysicInfo();
                        info.CodeInfo = new List<CodeInfo>();
                        if (q.codeList.Count > 0)
                        {
                            q.codeList.ForEach(c =>
                            {
                                CodeInfo tmpCodeInfo = new CodeInfo();
                                tmpCodeInfo.Code = c.code;
                                // Any status other than "0" counts as a failure. Failing codes are
                                // recorded without a package level, so only status "0" codes get
                                // CodeLevel.
                                if (c.status != "0")
                                {
                                    if (errorCode == "")
                                    {
                                        errorCode = c.code;
                                    }
                                    else
                                    {
                                        errorCode = errorCode + "," + c.code;
                                    }
                                }
                                else
                                {
                                    tmpCodeInfo.CodeLevel = c.packageLevel;
                                }
                                tmpCodeInfo.Status = c.status;
                                tmpCodeInfo.IsMix = c.isMix;
                                tmpCodeInfo.RowNo = c.index;

                                info.CodeInfo.Add(tmpCodeInfo);
                                // The same CodeInfo object goes into both the product's list and
                                // the flat list that the upload methods turn into bill rows.
                                codeInfoList.Add(tmpCodeInfo);
                            });
                        }

                        // Production details may be absent. In that case the codes stay in
                        // codeInfoList, but no product is recorded for them.
                        if (q.codeProduceInfo != null)
                        {
                            info.Status = q.codeProduceInfo.status;
                            info.Noteinfo = q.codeProduceInfo.noteinfo;

                            if (q.codeProduceInfo.status == "0")
                            {
                                // Overwritten by every product with status "0", so after the loop
                                // it holds the last such product's type. With two good products,
                                // the bill sends the second one's type.
                                physicType = Common.GetPhysicType(q.codeProduceInfo.physicType);
                                info.PhysicName = q.codeProduceInfo.drugPhysicName;
                                info.PkgSpec = q.codeProduceInfo.pkgSpec;
                                info.PrepnSpec = q.codeProduceInfo.prepnSpec;
                                info.PrepnType = q.codeProduceInfo.prepnType;
                                // PrepnType and PrepnTypeName both take the raw prepnType value.
                                info.PrepnTypeName = q.codeProduceInfo.prepnType;
                                info.ProduceEnterPrise = q.codeProduceInfo.entName;
                                info.PhysicType = physicType;
                                info.ProductName = q.codeProduceInfo.productName;
                                info.IsHun = q.codeProduceInfo.isMix;
                                info.UperOutBillNo = "";
                                info.ProduceCode = q.codeProduceInfo.productCode;
                                // An empty date string leaves DateTime's default value. Any other
                                // text is parsed by Convert.ToDateTime, which uses the current
                                // culture and throws on text it cannot read.
                                info.ProduceDate = q.codeProduceInfo.productDateStr == "" ? new DateTime() : Convert.ToDateTime(q.codeProduceInfo.productDateStr);
                                info.ProductBatchNo = q.codeProduceInfo.productBatchNo;
                                info.Unit = q.codeProduceInfo.pkgSpecUnit;
                                info.Count = q.codeProduceInfo.drugNum;
                                info.ValidEndDate = q.codeProduceInfo.exprieDate;
                                info.ApprovalNo = q.codeProduceInfo.authorizedNo;
                                info.DrugId = q.codeProduceInfo.drugId;
                                info.Ean = q.codeProduceInfo.ean;

                                // Only products with status "0" enter physicInfoList, so a product
                                // whose details failed contributes codes but no product entry.
                                physicInfoList.Add(info);
                            }
                        }
                    });
                // A query with failing codes still leaves both lists filled, but the returned text
                // makes every upload method stop.
                if (errorCode == "")
                {
                    return "";
                }
                else
                {
                    return "以下监管码查询出现异常(" + errorCode + ")";
                }
            }
            else
            {
                // On a service-level failure the message is returned and the lists stay empty from
                // the reset above.
                return rr.retMessage;
            }
        }

        /// <summary>
        /// 在不知往来单位的编码的情况下，需要调用这个服务
        /// </summary>
        /// <param name="PartnerName"></param>
        /// <returns></returns>
        public ReturnResult GetPartnerSeqNo(string PartnerName)
        {
            // Searches this enterprise's partners by name and asks only for the first page of
            // Setting.PageSize entries.
            DrugSupervise.Entity.Models.EntPartner.EntPartnerObj entPartnerObj = DrugSupervise.BLL.Common.GetEntity<DrugSupervise.Entity.Models.EntPartner.EntPartnerObj>(new DrugSupervise.Entity.Models.EntPartner.QueryEntPartnerListService()
            {
                entSeqNo = Setting.RefEntSeqNo,
                partnerName = PartnerName,
                pageResquest = new PageRequest(1, Setting.PageSize)
            }, ref rr);
            if (rr.retCode == "0")
            {
                // On success the first match's partnerSeqNo is placed in retMessage, so callers
                // read the sequence number from the message field. With several matches, only the
                // first is used.
                if (entPartnerObj.entPartnerList != null && entPartnerObj.entPartnerList.Count > 0)
                {
                    rr.retMessage = entPartnerObj.entPartnerList[0].partnerSeqNo;
                }
                else
                {
                    // A missing or empty list is turned into failure code "1" with a not-found
                    // message.
                    rr.retCode = "1";
                    rr.retMessage = "没有在监管平台中找到相应的往来单位";
                }
            }
            // When the service call itself fails, rr is returned with the service's own code and
            // message.
            return rr;
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 信息加密(Md5)校验
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private void DataEncrypt<T>(InOutStoreD<T> entity)
        {
            // Version is the same constant for every bill and is also sent as the record's
            // version.
            entity.Version = "V2.0.0.17";
            // CheckValue is the MD5 of the bill number's MD5 hex string followed by the version.
            // It therefore depends only on BillNo and Version, and bills with equal numbers get
            // equal check values.
            entity.CheckValue = md5(md5(entity.BillNo) + entity.Version);
        }

        private string md5(string source)
        {

            MD5 md5 = MD5.Create();
            // The text is hashed as its UTF-8 bytes.
            byte[] hashbytes = md5.ComputeHash(Encoding.UTF8.GetBytes(source));

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashbytes.Length; i++)
            {
                // "X2" writes each byte as two uppercase hex digits, so byte 10 becomes "0A" and
                // the 16-byte MD5 hash yields a 32-character string.
                sb.Append(hashbytes[i].ToString("X2"));
            }
            return sb.ToString();
        }
        #endregion

        #region 药品详细信息查询
        /// <summary>
        /// Looks up one code for the given bill type. On success it returns rr with retMessage
        /// holding a JSON object of the first product's details.
        /// </summary>
        public ReturnResult GetCodeInfo(string drugCode, string dataType)
        {
            DrugSupervise.Entity.Models.UperEntChkOutInfo.CodeInfoToClientDTOObj codeInfoToClientDTOObj = DrugSupervise.BLL.Common.GetEntity<DrugSupervise.Entity.Models.UperEntChkOutInfo.CodeInfoToClientDTOObj>(new DrugSupervise.Entity.Models.UperEntChkOutInfo.QueryBillScanCodeInfoService()
            {
                code = drugCode,
                entSeqNo = Setting.RefEntSeqNo,
                billType = dataType
            }, ref rr);

            // A failed service call returns rr with the service's code and message.
            if (rr.retCode != "0")
            {
                return rr;
            }
            else
            {
                // A missing result object and an empty product list both end with code "1" and the
                // same not-found message.
                if (codeInfoToClientDTOObj.codeInfoToClientDTO == null)
                {
                    rr.retCode = "1";
                    rr.retMessage = "无对应的药品信息！";
                    return rr;
                }

                List<DrugSupervise.Entity.Models.UperEntChkOutInfo.CodeProduceInfo> codeProduceInfo = codeInfoToClientDTOObj.codeInfoToClientDTO.codeProduceInfo;
                if (codeProduceInfo.Count == 0)
                {
                    rr.retCode = "1";
                    rr.retMessage = "无对应的药品信息！";
                    return rr;
                }

                // The JSON uses fixed short key names, and every value comes from the first
                // product entry only.
                Newtonsoft.Json.Linq.JObject jObject = new Newtonsoft.Json.Linq.JObject();
                jObject.Add("ypmc", codeProduceInfo[0].productName);
                jObject.Add("tymc", codeProduceInfo[0].drugPhysicName);
                jObject.Add("ypgg", codeProduceInfo[0].pkgSpec);
                jObject.Add("jxmc", codeProduceInfo[0].prepnType);
                jObject.Add("sccj", codeProduceInfo[0].entName);
                jObject.Add("pzwh", codeProduceInfo[0].authorizedNo);
                jObject.Add("jldw", codeProduceInfo[0].pkgSpecUnit);
                jObject.Add("scph", codeProduceInfo[0].productBatchNo);
                jObject.Add("scrq", codeProduceInfo[0].productDateStr.ToString("yyyy-MM-dd"));
                // The expiry string is treated as eight characters in year-month-day order. A dash
                // goes after the fourth character, then after the seventh of the lengthened
                // string, which turns yyyyMMdd into yyyy-MM-dd.
                jObject.Add("yxqz", codeProduceInfo[0].exprieDate.Insert(4, "-").Insert(7, "-"));

                // The JSON text replaces the message field while retCode keeps the service's
                // success code.
                rr.retMessage = jObject.ToString();
                return rr;
            }
        }
        #endregion

        #region 运营通知

        /// <summary>
        /// 接收运营发来的通知
        /// </summary>
        /// <param name="firstLoad">是否首次加载</param>
        public void QueryNoticeInfo(bool firstLoad)
        {
            // Requests notices for receiver type "1" in this region, sending the stored login
            // statistics and the current time formatted as yyyy-MM-dd HH:mm:ss.
            DrugSupervise.Entity.Models.MessageInterface.QueryNoticeInfoService queryNoticeInfo = new DrugSupervise.Entity.Models.MessageInterface.QueryNoticeInfoService();
            queryNoticeInfo.receiverType = "1";
            queryNoticeInfo.receiverRegionCode = Setting.DictRegionCode;
            queryNoticeInfo.loginIcCode = Setting.StatisticsLoginTime.login_ic_code;
            queryNoticeInfo.startTime = Setting.StatisticsLoginTime.start_time;
            queryNoticeInfo.loginInterfaceTime = Setting.StatisticsLoginTime.loginInterface_time;
            queryNoticeInfo.entTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            queryNoticeInfo.ver = Setting.Version;
            queryNoticeInfo.pageResquest = new DrugSupervise.Entity.Models.PageRequest(1, Setting.PageSize);
            // The login statistics are cleared as soon as they are copied into the request, so
            // each set is sent with a single query even if that query fails.
            Setting.StatisticsLoginTime.login_ic_code = "";
            Setting.StatisticsLoginTime.start_time = "";
            Setting.StatisticsLoginTime.loginInterface_time = "";
            Setting.StatisticsLoginTime.ent_time = "";

            DrugSupervise.Entity.Models.MessageInterface.NoticeInfoObj noticeInfoObj = DrugSupervise.BLL.Common.GetEntity<DrugSupervise.Entity.Models.MessageInterface.NoticeInfoObj>(queryNoticeInfo, ref rr);
            if (rr.retCode == "0")
            {
                if (noticeInfoObj.noticeInfoList != null)
                {
                    List<DrugSupervise.Entity.Models.MessageInterface.NoticeInfo> lstNoticeInfo = noticeInfoObj.noticeInfoList;
                    if (lstNoticeInfo.Count > 0)
                    {
                        string strJson = "";
                        foreach (DrugSupervise.Entity.Models.MessageInterface.NoticeInfo info in lstNoticeInfo)
                        {
                            // Only notices with messageType "1" are gathered. Each ID is quoted
                            // and prefixed with a comma.
                            if (info.messageType == "1")
                            {
                                strJson = strJson + ",\"" + info.noticeId + "\"";
                            }
                        }
                        if (strJson != "")
                        {
                            // Drops the leading comma so the IDs form a JSON array: IDs a and b
                            // build ,"a","b" and then become ["a","b"].
                            strJson = strJson.Substring(1);

                            DrugSupervise.Entity.Models.MessageInterface.PostMesageService postService = new DrugSupervise.Entity.Models.MessageInterface.PostMesageService();

                            postService.noticeIdList = "[" + strJson + "]";
                            postService.pageResquest = new DrugSupervise.Entity.Models.PageRequest(1, Setting.PageSize);

                            // The result of this post is not checked, and nothing is posted when
                            // no notice qualifies.
                            DrugSupervise.BLL.Common.SaveEntity(postService);
                        }
                    }
                }
            }

        }
        #endregion

        #region 日志
        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="error"></param>
        private void SaveErrorToLog(string error)
        {
            // Appends to ErrorLog.txt in the application's base directory; StreamWriter creates
            // the file when it does not exist.
            string sPath = AppDomain.CurrentDomain.BaseDirectory + "\\ErrorLog.txt";
            // Every exception while writing is swallowed, so a logging failure does not reach the
            // caller.
            try
            {
                StreamWriter sw = new StreamWriter(sPath, true, Encoding.GetEncoding("UTF-8"));
                sw.WriteLine("");
                // Each entry is a blank line, a header with the current local time, and then the
                // error text.
                sw.WriteLine("◆ " + DateTime.Now.ToString() + ":");
                sw.WriteLine(error);
                sw.Close();
            }
            catch { }
        }
        #endregion

    }
}
