/*
 * Converts an offline object dictionary from the device description into an EcEsiSoeOd whose
 * objects carry a SoE data type, a default value and, for enumerations, their constants. CreateOd
 * makes one EcEsiSoeOdObject per source object. CreateOdObject then looks up the object's type by
 * name, and Create_SoEObject dispatches on the kind of that type. Simple and enum types set the
 * type directly, arrays resolve their base type, and complex types recurse once per sub item. One
 * ObjectCreatorContext per object is mutated along the way, so its Datatype and Name describe the
 * type currently handled. Missing types are reported through the app instance's Notify and end
 * that object's processing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiSoeOdCreator
    {
        private readonly EcEsiConfigSlave _slave;

        public EcEsiSoeOdCreator(EcEsiConfigSlave slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// Creates a SoE object dictionary from EsiInfoOd.
        /// </summary>
        /// <param name="appInstance">Used for notifications.</param>
        /// <param name="esiInfoOd">The source of the object dictionary.</param>
        /// <returns></returns>
        public EcEsiSoeOd CreateOd(EcEsiEngineApp appInstance, EcEsiInfoOd esiInfoOd)
        {
            // Any missing link from the slave through its information and first profile to that
            // profile's object dictionary makes the result null before anything is built.
            if (_slave == null)
            {
                return null;
            }

            if (_slave.Information == null)
            {
                return null;
            }

            if (_slave.Information.FirstProfile == null)
            {
                return null;
            }
            if (_slave.Information.FirstProfile.ObjectDictionary == null)
            {
                return null;
            }

            EcEsiSoeOd outOd = new EcEsiSoeOd(appInstance, _slave, esiInfoOd);

            // The bar is sized to the object count and advanced once per object. When Update
            // returns false, the method returns null and drops the partly built dictionary; using
            // still disposes the bar.
            using (EcProgressBar prog = EcProgressBar.Create(esiInfoOd.Objects.Count))
            {
                // 1. Create all objects
                foreach (KeyValuePair<UInt32, EcEsiInfoOdObject> objectKeyValuePair in esiInfoOd.Objects)
                {
                    EcEsiInfoOdObject esiInfoOdObject = objectKeyValuePair.Value;

                    // Index, name and bit size are copied straight from the source; the type and
                    // default value are filled in by CreateOdObject.
                    EcEsiSoeOdObject soeOdObject = new EcEsiSoeOdObject(outOd){Index = objectKeyValuePair.Key, Name = EcEsiText.Get(esiInfoOdObject.Name), BitSize=esiInfoOdObject.BitSize};

                    // 2. Create all subitems for objects
                    CreateOdObject(soeOdObject, esiInfoOdObject);

                    if (prog.Update() == false)
                    {
                        return null;
                    }

                    // The object is added even when its type lookup failed, and it then keeps
                    // whatever type its new value started with. SortedDictionary.Add throws if the
                    // same index is added twice.
                    outOd.Objects.Add(objectKeyValuePair.Key, soeOdObject);
                }
            }
            // All done! Return the initialized dictionary.
            return outOd;
        }

        /// <summary>
        /// Adds information to a soeOdObject about its datatype.
        /// </summary>
        /// <param name="soeOdObject"></param>
        /// <param name="esiInfoOdObject"></param>
        private void CreateOdObject(
            EcEsiSoeOdObject soeOdObject,
            EcEsiInfoOdObject esiInfoOdObject)
        {
            // Datatype is a plain field so that TryGetValue can fill it through out.
            // InfoObjectInfo is where default values come from.
            ObjectCreatorContext ctx = new ObjectCreatorContext()
            {
                InfoObjectIndex = esiInfoOdObject.Index,
                InfoObjectInfo = esiInfoOdObject.Info,
                Name = EcEsiText.Get(esiInfoOdObject.Name)
            };

            // Types are found by name in the source dictionary's DataTypes. A miss is reported
            // with the slave name and type name, and the object is left without type or default.
            if (esiInfoOdObject.Parent.DataTypes.TryGetValue(
                    esiInfoOdObject.TypeName,
                    out ctx.Datatype) == false)
            {
                soeOdObject.Od.AppInstance.Notify(EcEsiEngineCode.EWrnCoeOdDatatypeIsNotDeclared, _slave.Name, esiInfoOdObject.TypeName);
                return;
            }

            Create_SoEObject(soeOdObject, esiInfoOdObject, ctx);
        }

        /// <summary>
        /// Each kind is tested separately. A type that is none of simple, array, enum or complex is
        /// reported with the object's SoEDataTypeIdx and changes nothing.
        /// </summary>
        private void Create_SoEObject(
          EcEsiSoeOdObject soeOdObject,
          EcEsiInfoOdObject esiInfoOdObject,
          ObjectCreatorContext ctx)
        {

            if (ctx.Datatype is EcEsiInfoOdDataTypeSimple)
            {
                SetSoeOdDataType(soeOdObject, ctx);
            }
            else if (ctx.Datatype is EcEsiInfoOdDataTypeArray)
            {
                CreateArrayType(
                        soeOdObject,
                        esiInfoOdObject,
                        ctx);
            }
            else if (ctx.Datatype is EcEsiInfoOdDataTypeEnum)
            {
                CreateEnumType(soeOdObject, ctx);
            }
            else if (ctx.Datatype is EcEsiInfoOdDataTypeComplex)
            {
                CreateComplexType(soeOdObject,
               esiInfoOdObject,
               ctx);
            }
            else
            {
                soeOdObject.Od.AppInstance.Notify(EcEsiEngineCode.EInfDatatypeNotFound, soeOdObject.Od.Slave.Name, soeOdObject.SoEDataTypeIdx);
            }
        }

        // Create a complex <see cref="EcEsiSoeOdObject"/> type.
        // This object references other <see cref="EcEsiSoeOdObject"/>
        // Will reenter function Create_SoEObject.
        internal void CreateComplexType(
                EcEsiSoeOdObject soeOdObject,
                EcEsiInfoOdObject esiInfo,
                ObjectCreatorContext ctx)
        {
            // Validate input.
            if (InternalError.AssertArgument((soeOdObject != null) && (esiInfo != null) && (ctx != null),
                       string.Empty))
            {

                return;
            }
            // References needs to be resolved to create a complex type.
            EcEsiInfoOdDataTypeComplex complex = ctx.Datatype as EcEsiInfoOdDataTypeComplex;
            // Each sub item replaces ctx.Datatype and ctx.Name and re-enters Create_SoEObject on
            // the same soeOdObject. The last sub item that writes Value therefore decides its type
            // and default. A sub type that cannot be found stops the remaining sub items.
            foreach (KeyValuePair<UInt32, EcEsiInfoOdDataTypeSubItem> pkvp in complex.SubItems)
            {
                EcEsiInfoOdDataTypeSubItem subItem = pkvp.Value;

                // Find referenced type
                if (esiInfo.Parent.DataTypes.TryGetValue(subItem.TypeName, out ctx.Datatype) == false)
                {
                    soeOdObject.Od.AppInstance.Notify(EcEsiEngineCode.EWrnCoeOdDatatypeIsNotDeclared, _slave.Name, subItem.TypeName);
                    return;
                }
                ctx.Name = subItem.Name;

                    Create_SoEObject(
                        soeOdObject,
                        esiInfo,
                        ctx);
            }
        }

        private void CreateEnumType(
            EcEsiSoeOdObject soeOdObject,
            ObjectCreatorContext ctx)
        {
            EcEsiInfoOdDataTypeEnum enumType = ctx.Datatype as EcEsiInfoOdDataTypeEnum;

            // SetSoeOdDataType returns the object it was given, so the enum's own type name sets
            // the SoE type before the constants are attached.
            soeOdObject = SetSoeOdDataType(soeOdObject, ctx);

            if (soeOdObject != null)
            {
                // Each call replaces any earlier descriptor. Constants are copied in the enum's
                // order, with Text as the name and Enum as the value.
                soeOdObject.SoeOdEnumDescription = new EcEsiSoeOdEnumDtor();
                foreach (EcEsiInfoOdDataTypeEnumConstant constant in enumType.Constants)
                {
                    EcEsiSoeOdEnumConstant soeOdEnumConstant = new EcEsiSoeOdEnumConstant
                    {
                        Name = EcEsiText.Get(constant.Text),
                        Value = constant.Enum
                    };
                    soeOdObject.SoeOdEnumDescription.Constants.Add(soeOdEnumConstant);
                }


            }
        }

        // Used internally.
        internal class ObjectCreatorContext
        {
            public uint InfoObjectIndex;
            /// <summary>
            /// The only source of default values; CreateArrayType sets it to null for its passes.
            /// </summary>
            public EcEsiInfoOdObjectInfo InfoObjectInfo;
            public string Name;
            internal EcEsiInfoOdDataType Datatype;
        }

        private EcEsiSoeOdObject SetSoeOdDataType(
            EcEsiSoeOdObject soeOdObject,
            ObjectCreatorContext ctx
            )
        {
            // Parse is handed ENoEntry together with the type's name. CreateArrayType treats
            // ENoEntry afterwards as meaning no known type.
            EcEsiSoeOdDataType dataType = EcEsiSoeOdDataType.ENoEntry;

            // Determine SOE type.
            dataType = EcEsiSoeOdDataTypeHelper.Parse(dataType, ctx.Datatype.Name);

            // Store SoE type
            soeOdObject.Value.Type = dataType;

            // Set the default value of the Od Object
            if (ctx.InfoObjectInfo != null)
            {

                // Any exception while producing the bytes is swallowed, and RawValue keeps what it
                // had before.
                try
                {
                    // Priority is string, then raw data, then number; only the first one present
                    // is used. A default string "AB" becomes the ASCII bytes {0x41, 0x42}.
                    if (ctx.InfoObjectInfo.DefaultString != null)
                    {
                        ASCIIEncoding en = new ASCIIEncoding();
                        soeOdObject.Value.RawValue = en.GetBytes(ctx.InfoObjectInfo.DefaultString);
                    }
                    else if (ctx.InfoObjectInfo.DefaultData != null)
                    {
                        soeOdObject.Value.RawValue = ctx.InfoObjectInfo.DefaultData;
                    }
                    else if (ctx.InfoObjectInfo.DefaultValue != null)
                    {
                        // REAL32 is narrowed to Single so RawValue holds exactly the 4 bytes that
                        // Real32Value requires; a default of 1.5 reads back as 1.5. Other types
                        // take the bytes of the stored value as it is.
                        if (dataType == EcEsiSoeOdDataType.EReal32)
                        {
                            soeOdObject.Value.RawValue = BitConverter.GetBytes((Single)(ctx.InfoObjectInfo.DefaultValue.Value));
                        }
                        else
                        {
                            soeOdObject.Value.RawValue = BitConverter.GetBytes(ctx.InfoObjectInfo.DefaultValue.Value);
                        }
                    }
                }
                catch
                {
                }
            }

            // Always the same instance that was passed in.
            return soeOdObject;
        }

        /// <summary>
        /// This function handles complex CoE dataTypes.
        /// 
        /// From a convention in the ESI spec. it is possible to extract
        /// what CoE data type is required. 
        /// </summary>
        internal void CreateArrayType(EcEsiSoeOdObject soeOdObject,
            EcEsiInfoOdObject esiInfoOdObject,
            ObjectCreatorContext ctx)
        {
            // Validate input.
            if (InternalError.AssertArgument((soeOdObject != null) && (esiInfoOdObject != null) && (ctx != null), string.Empty))
            {
                return;
            }
            // Convert Datatype to array type.
            EcEsiInfoOdDataTypeArray arrayType = ctx.Datatype as EcEsiInfoOdDataTypeArray;

            // Only one-dimensional arrays are handled. Any other shape is reported and leaves the
            // object untouched.
            if (arrayType.Dim.Length != 1)
            {
                soeOdObject.Od.AppInstance.Notify(EcEsiEngineCode.EInfUnableToHandleCoeOdObject, soeOdObject.Od.Slave.Name, soeOdObject.SoEDataTypeIdx);
                return;
            }

            uint dimLen;
            EcEsiSoeOdDataType dataType = EcEsiSoeOdDataType.ENoEntry;

            // Determine SOE type.
            dataType = EcEsiSoeOdDataTypeHelper.Parse(dataType, ctx.Datatype.Name);

            //
            // When no known type has been found then we use the length of the array to create a number of the same variables.
            //
            if (dataType != EcEsiSoeOdDataType.ENoEntry)
            {
                // A recognised array type name gives one pass using the array type itself.
                // Otherwise there is one pass per element using the base type; for example,
                // Dim[0].Elements of 4 gives four passes.
                dimLen = 1;
            }
            else
            {
                dimLen = arrayType.Dim[0].Elements;
            }

            // Every pass targets the same soeOdObject with no default info, so the passes only set
            // Value.Type, and all passes of one call set the same type.
            for (int i = 0; i < dimLen; i++)
            {
                // Find referenced type
                if (arrayType.BaseTypeName == null)
                {
                    soeOdObject.Od.AppInstance.Notify(EcEsiEngineCode.EWrnCoeOdBaseTypeNameIsNotDeclared, _slave.Name, arrayType.Name);
                    return;

                }
                EcEsiInfoOdDataType baseDatatype;
                if (esiInfoOdObject.Parent.DataTypes.TryGetValue( arrayType.BaseTypeName,
                        out baseDatatype) == false)
                {
                    soeOdObject.Od.AppInstance.Notify(EcEsiEngineCode.EWrnCoeOdDatatypeIsNotDeclared, _slave.Name, arrayType.BaseTypeName);
                    return;
                }

                EcEsiInfoOdObjectInfo info = null;
                string name = "ARRAY - NAME IS NOT PART OF CIA where does following statement came from:" 
                    + 
                    "When an array is found and the base datatype is a Simple Type then we use the number of elements in the array to search for defaultvalue in infoObject.Info";

                // ctx.Datatype is replaced here, so after this method the shared context describes
                // the base type or the array type rather than the original one.
                ctx.Datatype = (dataType == EcEsiSoeOdDataType.ENoEntry) ? (EcEsiInfoOdDataType)baseDatatype : arrayType;
                ctx.InfoObjectInfo = info; // null if not found
                // info is null here, so the name is replaced only when there is more than one
                // pass, and SetSoeOdDataType writes no default.
                if ((dimLen != 1) || (info != null))
                {
                    ctx.Name = name;
                }

                // Set the data type and default value.
                SetSoeOdDataType(
                        soeOdObject,
                        ctx);
            }
        }
    }
}
