/*
 * Builds the menu node list for one access level from the active XPA data container. It returns
 * null when there is no active container or no tree. Otherwise it rebuilds the parameter
 * dictionary from the container's model root and builds nodes from the tree entry whose key equals
 * the access level's byte value.
 */
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Drarodex.Output;
using jalvetia.x1menutree.v00;
using DORRIFEN.Logic;
using System.Collections.Generic;
using System.Linq;

namespace DORRIFEN.Models.ParameterSettings
{
    public class ParameterSettingsModel : BaseModel
    {

        public static List<MenuModelNode> GetMetaData(EAccessLevel accessLevel, Dictionary<uint, List<X1MenuNode>> parameterTree)
        {
            XpaContainerItem dataContainer = XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName);

            if (dataContainer != null && parameterTree != null)
            {
                ParameterValueTree.CreateParamDict(dataContainer.Modelroot);

                // When no key matches the access level, FirstOrDefault yields null.
                return parameterTree
                        .Where(menuTree => menuTree.Key == (byte)accessLevel)
                        .Select(menuTree => ParameterValueTree.BuildSubNodesList(menuTree.Value, dataContainer.TextContainer))
                        .FirstOrDefault();
            }
            return null;
        }
    }
}
