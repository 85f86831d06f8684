using System;
using galvitix.econ.Core.Uid;

namespace galvitix.econ.Core.Uid
{
/// <summary>
/// Node ids on the network. Several names share a number, so Enum.ToString and Enum.GetName may
/// give either name.
/// </summary>
public enum DeviceMapping : UInt32
{
    /// <summary>
    /// Network master and power base are both node 1.
    /// </summary>
    NODE_ID_NETWORK_MASTER                      = 1,
    NODE_ID_POWER_BASE                          = 1,
    NODE_ID_LOGICAL_MASTER                      = 2,
    /// <summary>
    /// Values are not in order of declaration; check for clashes by number before adding a node.
    /// </summary>
    NODE_ID_HAND_CONTROL_AS_SLAVE               = 10,
    NODE_ID_ADVANCED_DISPLAY_AS_SLAVE           = 11,
    NODE_ID_STANDALONE_JOYSTICK                 = 4,
    NODE_ID_ATTENDANT_CONTROL                   = 8,
    NODE_ID_SPECIALTY_CONTROL_INPUT_MODULE      = 5,
    NODE_ID_SIP_AND_PUFF_MODULE                 = 6,
    NODE_ID_ENVIRONMENT_CONTROL_MODULE          = 7,
    NODE_ID_ACTUATOR_MODULE                     = 3,
    NODE_ID_LIGHT_ACTUATOR_MODULE               = 9,
    NODE_ID_ENHANCED_SWITCH_MODULE              = 12,
    NODE_ID_SPECIALTY_CONTROL_INPUT_MODULE_2    = 13,
    NODE_ID_ACTUATOR_MODULE_2                   = 14,
    NODE_ID_LIGHT_ACTUATOR_MODULE_2             = 15,
    NODE_ID_POWER_BASE_AS_SLAVE                 = 17,
    NODE_ID_ENVIRONMENT_CONTROL_MODULE_2        = 18,
    
    /// <summary>
    /// These passive nodes sit at 23 to 27, apart from the later block at 33 to 44.
    /// </summary>
    NODE_ID_PASSIVE_NODE_1_HACK                 = 23,
    NODE_ID_PASSIVE_NODE_2_HACK                 = 24,
    NODE_ID_PASSIVE_NODE_3_HACK                 = 25,
    NODE_ID_PASSIVE_NODE_4_HACK                 = 26,
    NODE_ID_PASSIVE_NODE_5_HACK                 = 27,
    
    NODE_ID_CHARGING_DEVICE                     = 28,
    NODE_ID_BATTERY_PACK                        = 29,
        
    NODE_ID_CASTER_WHEEL_SENSOR_LEFT_QX1        = 30,
    NODE_ID_CASTER_WHEEL_SENSOR_RIGHT_QX1       = 31,
    /// <summary>
    /// Same value as the right caster wheel sensor, so active nodes run up to 31.
    /// </summary>
    NODE_ID_MAX_FOR_EX1_ACTIVE_NODES            = 31,
    NODE_ID_PASSIVE_NODE_1                      = 33,
    NODE_ID_PASSIVE_NODE_2                      = 34,
    NODE_ID_PASSIVE_NODE_3                      = 35,
    NODE_ID_PASSIVE_NODE_4                      = 36,
    NODE_ID_PASSIVE_NODE_5                      = 37,
    NODE_ID_PASSIVE_NODE_6                      = 38,
    NODE_ID_PASSIVE_NODE_7                      = 39,
    NODE_ID_PASSIVE_NODE_8                      = 40,
    NODE_ID_PASSIVE_NODE_9                      = 41,
    NODE_ID_PASSIVE_NODE_10                     = 42,
    NODE_ID_PASSIVE_NODE_11                     = 43,
    NODE_ID_PASSIVE_NODE_12                     = 44,
    
    NODE_ID_PROGRAMMING_DEVICE                  = 49,
    NODE_ID_DATA_SCOPE                          = 50,
    /// <summary>
    /// Highest id the field allows; 255 lies above it and marks an invalid node.
    /// </summary>
    NODE_ID_MAX                                 = 127,
    NODE_ID_INVALID                             = 255,
    
    /// <summary>
    /// Resolves to 32, one slot per node id from 0 to 31, enough to index the active nodes.
    /// </summary>
    MAX_NUM_DEVICE                              = (NODE_ID_MAX_FOR_EX1_ACTIVE_NODES+1),
}

/// <summary>
/// Seek origin, in the usual begin, current and end order.
/// </summary>
public enum EFILE_ORIGIN : UInt32
{
    EFO_BEGIN_OF_FILE                           = 0,
    EFO_CURENT_POS                              = 1,
    EFO_END_OF_FILE                             = 2,
}

/// <summary>
/// Zero alone means success; BUSY is a state to retry, not an error code.
/// </summary>
public enum EFILE_STATUS : UInt32
{
    EFS_SUCCESS                                 = 0,
    EFS_ERROR_FILE_NOT_FOUND                    = 1,
    EFS_ERROR_FILE_SIZE                         = 2,
    EFS_ERROR_INVALID_HANDLE                    = 3,
    EFS_ERROR_FATAL                             = 4,
    EFS_ACCESS_BUSY                             = 5,
}

/// <summary>
/// UID type codes shared with the devices. Most blocks chain by +1 from a fixed base, so inserting
/// or removing a member in the middle shifts every later value on the wire; append at the end of a
/// block instead.
/// </summary>
public enum UidTypes : UInt32
{
    /// <summary>
    /// Zero is both invalid and UIDQ_SUID, and 1 is both UIDQ_GUID and UIDT_DEVICE_TYPE, so names
    /// from ToString are not reliable here.
    /// </summary>
    UID_INVALID                             = 0,
    
    UIDQ_SUID                               = 0,        // collection of base building blocks
    UIDQ_GUID                               = 1,        // collection of combined building blocks
    
    // UID building blocks for QX1
    UIDT_DEVICE_TYPE                        = 1,        // all types of devices  i.e Power Base / Handcontrol / Roller
    UIDT_DEVICE_ID                          = 2,        // generic engine id i.e PowerSwithOn for PowerBase / Handcontrol
    UIDT_DEVICDE_INTERFACE                  = 3,        // which generic interface this is i.e Lid / PowerOn
    
    UIDT_SOFTWARE                           = 4,        // software type i.e StartManager / TestApp / Application
    
    UIDT_BB                                 =   5,      
    UIDT_BBCT                               =   6,      // BB Config type i.e Chart# / Start Config / PerDrvStrategy
    UIDT_BBC                                =   7,      // building / function block container
    UIDT_BBCR                               =   8,      // Ref of BB Cotainer
    UIDT_BBCS                               =   9,      // The packed data of the BB contianer
    
    UIDT_FUNC_BLOCKT                        =  10,      // which block i.e Gen Qstn 1
    UIDT_FUNC_BLOCK                         =  11,      // block container
    UIDT_FUNC_BLOCKR                        =  12,      // Block Ref
    UIDT_FUNC_BLOCKS                        =  13,      // packed data to save

    UIDT_FNBLOCK_ARRAY                      =  14,     // Array of Functional Blocks
    
    UIDT_STMGR_DEVICE_TYPE                  =  15,      // Startmanager Directory with associated device type for upgradeability
    UIDT_TESTSW_DEVICE_TYPE                 =  16,      // Testsw Directory with associated device type for upgradeability
    
    UIDT_DEVICE_INFO_UINT32                 =  50,      // 32 bit device info i.e ManufacturingDate
    UIDT_DEVICE_INFO_UTF8_STRING            =  51,      // character string device info i.e. Company Name / Company model name
    UIDT_DEVICE_INFO_SVERSION               =  52,      // software version ( from application )
    UIDT_DEVICE_INFO_DATA                   =  53,      // File based data from manufacturing to be read by software i.e. GPS info
    UIDT_DEVICE_INFO_DATA_ENUM              =  54,        //enum uid type 

    DRARODEX_TRIAL                              = 99,           // Guid mask for First version
    
    UIDT_PARAMT_F32                         = 100,        // Setable parmameter of IEEE floating point
    /// <summary>
    /// This chain gives 101 to 106 for INT32 through UID.
    /// </summary>
    UIDT_PARAMT_INT32                       = (UidTypes.UIDT_PARAMT_F32  + 1),        // Setable paramter of 4 byte Int signed/unsigned
    UIDT_PARAMT_ENUM                        = (UidTypes.UIDT_PARAMT_INT32 + 1),          // Setable parameter of enumerated type
    UIDT_PARAMT_UTF8_STRING                 = (UidTypes.UIDT_PARAMT_ENUM + 1),   // Setable string parameter on utf8 encoding
    UIDT_PARAMT_HEX                         = (UidTypes.UIDT_PARAMT_UTF8_STRING + 1),           // Setable hex parameter
    UIDT_PARAMT_NANOPB                      = (UidTypes.UIDT_PARAMT_HEX + 1),        // Setable nano protobuf for array's
    UIDT_PARAMT_UID                         = (UidTypes.UIDT_PARAMT_NANOPB + 1),           // Setable Uid value
    
    UIDT_PDST_F32                           = 110,        // Setable parmameter of IEEE floating point
    /// <summary>
    /// Gives 111 and 112; the PDMT block then starts at 115 and gives 116 and 117.
    /// </summary>
    UIDT_PDST_INT32                         = (UidTypes.UIDT_PDST_F32  + 1),        // Setable paramter of 4 byte Int signed/unsigned
    UIDT_PDST_ENUM                          = (UidTypes.UIDT_PDST_INT32 + 1),

    UIDT_PDMT_F32                           = 115,        // Setable parmameter of IEEE floating point
    UIDT_PDMT_INT32                         = (UidTypes.UIDT_PDMT_F32  + 1),        // Setable paramter of 4 byte Int signed/unsigned
    UIDT_PDMT_ENUM                          = (UidTypes.UIDT_PDMT_INT32 + 1),

    
    UIDT_MONT_F32                           = 120,        // Real time monitor parameter of IEEE floating point
    /// <summary>
    /// This chain gives 121 to 124; MONST continues the same chain at 125 to 127.
    /// </summary>
    UIDT_MONT_INT32                         = (UidTypes.UIDT_MONT_F32  + 1),        // Real time monitor parameter of 4 byte Int signed/unsigned
    UIDT_MONT_ENUM                          = (UidTypes.UIDT_MONT_INT32 + 1),          // Real time monitor parameter of enumerated type
    UIDT_MONT_UTF8_STRING                   = (UidTypes.UIDT_MONT_ENUM + 1),   // Real time monitor string parameter on utf8 encoding
    UIDT_MONT_HEX                           = (UidTypes.UIDT_MONT_UTF8_STRING + 1),           // Real time monitor hex parameter
    
    UIDT_MONST_F32                          = (UidTypes.UIDT_MONT_HEX  + 1),        // Real time monitor parameter of IEEE floating point
    UIDT_MONST_INT32                        = (UidTypes.UIDT_MONST_F32  + 1),        // Real time monitor parameter of 4 byte Int signed/unsigned
    UIDT_MONST_ENUM                         = (UidTypes.UIDT_MONST_INT32 + 1),          // Real time monitor parameter of enumerated type
    
    UIDT_INFOT_F32                          = 130,        // Real time information parameter of IEEE floating point
    /// <summary>
    /// Gives 131 to 134, and the two menu tree values after it are 135 and 136.
    /// </summary>
    UIDT_INFOT_INT32                        = (UidTypes.UIDT_INFOT_F32  + 1),        // Real time information parameter of 4 byte Int signed/unsigned
    UIDT_INFOT_ENUM                         = (UidTypes.UIDT_INFOT_INT32 + 1),          // Real time information parameter of enumerated
    UIDT_INFOT_UTF8_STRING                  = (UidTypes.UIDT_INFOT_ENUM + 1),   // Real time information string parameter on utf8 encoding
    UIDT_INFOT_HEX                          = (UidTypes.UIDT_INFOT_UTF8_STRING + 1),           // Real time information hex parameter
    
    UIDT_MENUT_TREE_PARAMETER               = (UidTypes.UIDT_INFOT_HEX + 1),// Parameter tree (inside a BBC) 
    UIDT_MENUT_TREE_MONITOR                 = (UidTypes.UIDT_MENUT_TREE_PARAMETER + 1),  // Monitor/Info tree (inside a BBC) 
    
    UIDT_TREET_NODE                         = 140,           // Node in parameter or monitor tree
    /// <summary>
    /// This chain runs from 141 to PHOTO_ALBUM at 156, with room up to 169 before the next fixed
    /// base.
    /// </summary>
    UIDT_TREET_DETAIL_4WAY_SELECT           = (UidTypes.UIDT_TREET_NODE + 1),     // 4 way selection for leaf node
    UIDT_TREET_DETAIL_KEY_FIELD             = (UidTypes.UIDT_TREET_DETAIL_4WAY_SELECT + 1),       // key value pairs
    UIDT_TREET_DETAIL_LIST                  = (UidTypes.UIDT_TREET_DETAIL_KEY_FIELD + 1),            // simple list
    UIDT_TREET_DETAIL_LIST_WITH_VALUE       = (UidTypes.UIDT_TREET_DETAIL_LIST + 1), // list with current paramter shows behind label
    UIDT_TREET_DETAIL_DRIVE                 = (UidTypes.UIDT_TREET_DETAIL_LIST_WITH_VALUE + 1),           // displaymor icon for drive options
    UIDT_TREET_DETAIL_SEAT_STANDARD         = (UidTypes.UIDT_TREET_DETAIL_DRIVE + 1),   // displaymor icon for 
    UIDT_TREET_DETAIL_SEAT_4WAY_DIRECT      = (UidTypes.UIDT_TREET_DETAIL_SEAT_STANDARD + 1),
    UIDT_TREET_DETAIL_PARAMETER             = (UidTypes.UIDT_TREET_DETAIL_SEAT_4WAY_DIRECT + 1),
    UIDT_TREET_DETAIL_TIME_SETTING          = (UidTypes.UIDT_TREET_DETAIL_PARAMETER + 1),    // displaymor icon for 
    UIDT_TREET_DETAIL_LINK                  = (UidTypes.UIDT_TREET_DETAIL_TIME_SETTING + 1),            // displaymor icon for 
    UIDT_TREET_DETAIL_GEN_AUX_CMD           = (UidTypes.UIDT_TREET_DETAIL_LINK + 1),
    UIDT_TREET_DETAIL_MOUSE                 = (UidTypes.UIDT_TREET_DETAIL_GEN_AUX_CMD + 1),
    UIDT_TREET_DETAIL_CLICK_TO_PHONE        = (UidTypes.UIDT_TREET_DETAIL_MOUSE + 1),
    UIDT_TREET_DETAIL_VOIC_OVER             = (UidTypes.UIDT_TREET_DETAIL_CLICK_TO_PHONE + 1),
    UIDT_TREET_DETAIL_GAME                  = (UidTypes.UIDT_TREET_DETAIL_VOIC_OVER + 1),
    UIDT_TREET_DETAIL_PHOTO_ALBUM            = (UidTypes.UIDT_TREET_DETAIL_GAME + 1),
    
    UIDT_CONVENGT_CFG                       = 170,           // convEngStrategyConfig  => applies to Profiles
    
    UIDT_BBCT_MAPPING                       = 180,       // type of PIN mapping to produce outputs
    
    UIDT_ENUMT_ETYP                         = 190,    // Enumerated type
    /// <summary>
    /// Gives 191 and 192.
    /// </summary>
    UIDT_ENUMT_ETOR                         = (UidTypes.UIDT_ENUMT_ETYP +1),    // Enumerated type member, value based
    UIDT_ENUMT_DISPT                        = (UidTypes.UIDT_ENUMT_ETOR+1),    // display name of enumerated type
    
    // begining of builble -- starting at 200    
    // X1 specific uids follow after the generic Building block uids
    UIDT_PARAM_F32                          = 200,        // Setable parmameter of IEEE floating point
    /// <summary>
    /// Gives 201 to 206 for INT32 through UID_REFERENCE.
    /// </summary>
    UIDT_PARAM_INT32                        = (UidTypes.UIDT_PARAM_F32+1),      // Setable paramter of 4 byte Int signed/unsigned
    UIDT_PARAM_ENUM                         = (UidTypes.UIDT_PARAM_INT32+1),    // Setable parameter of enumerated type
    UIDT_PARAM_UTF8_STRING                  = (UidTypes.UIDT_PARAM_ENUM+1),     // Setable string parameter on utf8 encoding
    UIDT_PARAM_HEX                          = (UidTypes.UIDT_PARAM_UTF8_STRING+1),     // Setable hex parameter
    UIDT_PARAM_NANOPB                       = (UidTypes.UIDT_PARAM_HEX+1),     // Setable nano protobuf for array's
    UIDT_PARAM_UID_REFERENCE                = (UidTypes.UIDT_PARAM_NANOPB+1),  // Setable UID reference

    UIDT_PD_ANALOGUE_INPUT                  = 210,      // Analogue input pin descriptor
    /// <summary>
    /// Gives 211 to 216.
    /// </summary>
    UIDT_PD_DIGITAL_INPUT                   = (UidTypes.UIDT_PD_ANALOGUE_INPUT + 1),// Digital input pin descriptor
    UIDT_PD_VECTOR_INPUT                    = (UidTypes.UIDT_PD_DIGITAL_INPUT + 1), // Vector input pin descriptor
    UIDT_PD_UINCMD_EXECUTE                  = (UidTypes.UIDT_PD_VECTOR_INPUT + 1),  // User interface command execute
    UIDT_PD_UINCMD_STATE                    = (UidTypes.UIDT_PD_UINCMD_EXECUTE + 1),// UserInterface State pin descriptor command (ENUM)
    UIDT_PD_UINCMD_SCALAR                   = (UidTypes.UIDT_PD_UINCMD_STATE + 1),  // User interface setting scalar value (i_32 or f_32)
    UIDT_PD_UINCMD_VECTOR                   = (UidTypes.UIDT_PD_UINCMD_SCALAR + 1), // User interface setting vector value (nanoPb)
    
    UIDT_MON_F32                            = 220,      // Real time monitor output pin descriptor  => applies to Profiles
    /// <summary>
    /// Gives 221 to 225.
    /// </summary>
    UIDT_MON_INT32                          = (UidTypes.UIDT_MON_F32 + 1),    // Real time monitor output pin descriptor => applies to Profiles
    UIDT_MON_ENUM                           = (UidTypes.UIDT_MON_INT32 + 1),  // Real time monitor output pin descriptor => applies to Profiles
    UIDT_MON_UTF8_STRING                    = (UidTypes.UIDT_MON_ENUM + 1),   // Real time monitor string parameter on utf8 encoding
    UIDT_MON_HEX                            = (UidTypes.UIDT_MON_UTF8_STRING + 1),   // Real time monitor hex parameter
    UIDT_MON_UID_REFERENCE                  = (UidTypes.UIDT_MON_HEX + 1),    // Real time UID reference
    
    UIDT_INFO_F32                           = 230,     // Real time information parameter of IEEE floating point
    /// <summary>
    /// Gives 231 to 234, and the menu trees after it are 235 and 236.
    /// </summary>
    UIDT_INFO_INT32                         = (UidTypes.UIDT_INFO_F32 + 1),       // Real time information parameter of 4 byte Int signed/unsigned
    UIDT_INFO_ENUM                          = (UidTypes.UIDT_INFO_INT32 + 1),     // Real time information parameter of enumerated
    UIDT_INFO_UTF8_STRING                   = (UidTypes.UIDT_INFO_ENUM + 1),      // Real time information string parameter on utf8 encoding
    UIDT_INFO_HEX                           = (UidTypes.UIDT_INFO_UTF8_STRING + 1),      // Real time information hex parameter
    
    
    UIDT_MENU_TREE_PARAMETER                = (UidTypes.UIDT_INFO_HEX + 1), // Parameter tree (inside a BBC) 
    UIDT_MENU_TREE_MONITOR                  = (UidTypes.UIDT_MENU_TREE_PARAMETER + 1),   // Monitor/Info tree (inside a BBC) 
    
    UIDT_TREE_NODE                          = 240,           // Node in parameter or monitor tree
    /// <summary>
    /// Runs from 241 to GEN_AUX_CMD at 251, below the fixed base 260.
    /// </summary>
    UIDT_TREE_DETAIL_4WAY_SELECT            = (UidTypes.UIDT_TREE_NODE + 1),       // 4 way selection for leaf node
    UIDT_TREE_DETAIL_KEY_FIELD              = (UidTypes.UIDT_TREE_DETAIL_4WAY_SELECT + 1),         // key value pairs
    UIDT_TREE_DETAIL_LIST                   = (UidTypes.UIDT_TREE_DETAIL_KEY_FIELD + 1),              // simple list
    UIDT_TREE_DETAIL_LIST_WITH_VALUE        = (UidTypes.UIDT_TREE_DETAIL_LIST + 1),   // list with current paramter shows behind label
    UIDT_TREE_DETAIL_DRIVE                  = (UidTypes.UIDT_TREE_DETAIL_LIST_WITH_VALUE + 1),             // displaymor icon for drive options
    UIDT_TREE_DETAIL_SEAT_STANDARD          = (UidTypes.UIDT_TREE_DETAIL_DRIVE + 1),     // displaymor icon for 
    UIDT_TREE_DETAIL_SEAT_4WAY_DIRECT       = (UidTypes.UIDT_TREE_DETAIL_SEAT_STANDARD + 1),
    UIDT_TREE_DETAIL_PARAMETER              = (UidTypes.UIDT_TREE_DETAIL_SEAT_4WAY_DIRECT + 1),         // Confirmation detailed parameter bar graph etc..
    UIDT_TREE_DETAIL_TIME_SETTING           = (UidTypes.UIDT_TREE_DETAIL_PARAMETER + 1),      // displaymor icon for 
    UIDT_TREE_DETAIL_LINK                   = (UidTypes.UIDT_TREE_DETAIL_TIME_SETTING + 1),              // displaymor icon for 
    UIDT_TREE_DETAIL_GEN_AUX_CMD            = (UidTypes.UIDT_TREE_DETAIL_LINK + 1),       // general auxiliary device control menu
    
    UIDT_SYSINT_F32                         = 260,      // System internalSetable parmameter of IEEE floating point
    /// <summary>
    /// Gives 261 to 266.
    /// </summary>
    UIDT_SYSINT_INT32                       = (UidTypes.UIDT_SYSINT_F32+1), // System internal Setable paramter of 4 byte Int signed/unsigned
    UIDT_SYSINT_ENUM                        = (UidTypes.UIDT_SYSINT_INT32+1),   // System internal Setable parameter of enumerated type
    UIDT_SYSINT_UTF8_STRING                 = (UidTypes.UIDT_SYSINT_ENUM+1),    // System internalSetable string parameter on utf8 encoding
    UIDT_SYSINT_HEX                         = (UidTypes.UIDT_SYSINT_UTF8_STRING+1),    // System internalSetable hex parameter
    UIDT_SYSINT_NANOPB                      = (UidTypes.UIDT_SYSINT_HEX+1),    // System internalSetable nano protobuf for array's
    UIDT_SYSINT_UID_REFERENCE               = (UidTypes.UIDT_SYSINT_NANOPB+1),
    
    UIDT_CONVENG_CFG                        = 270, // convEngStrategyConfig  => applies to Profiles
    /// <summary>
    /// From 271 the chain gives UINCMD 272, UIN_CMD_SET 273, UINCET 274, profile reference 275,
    /// UFBPRF 276, UFBNAVT 277, DRVPROF 278 and output index 279.
    /// </summary>
    UIDT_UINCT                              = (UidTypes.UIDT_CONVENG_CFG + 1),      // userinterface Command Type i.e command that will execute
    
    UIDT_UINCMD                             = (UidTypes.UIDT_UINCT+1),    // =>applies to Profiles
    UIDT_UIN_CMD_SET                        = (UidTypes.UIDT_UINCMD+1),   // => applies to Profiles
    UIDT_UINCET                             = (UidTypes.UIDT_UIN_CMD_SET+1),  // userinterface Command Event Type i.e how the command will trigger

    UIDT_USER_INPUT_PROFILE_REFERENCE       = (UidTypes.UIDT_UINCET+1),
 
    UIDT_UFBPRF                             = ( UidTypes.UIDT_USER_INPUT_PROFILE_REFERENCE + 1 ),     // User User Interface Profile (inside a BBC)
    
    UIDT_UFBNAVT                            = ( UidTypes.UIDT_UFBPRF + 1 ),         // nav (cycle) timeout of gadget modes (inside a BBC) 
   
    UIDT_DRVPROF                            = ( UidTypes.UIDT_UFBNAVT+1 ),              // Proportional drive profile (inside a BBC)
    
    UIDT_CONVENG_OUTPUT_INDEX               = ( UidTypes.UIDT_DRVPROF+1 ),           // start index of CONVENG profile output pins
    
    /// <summary>
    /// Fixed at 280, directly after 279; a member added above would collide here.
    /// </summary>
    UIDT_BBC_MAPPING                        = ( 280 ),           // internal pin mapping configuration
    
    /// <summary>
    /// Gives 281, then UIN_VM 282 and UIN_SM 283.
    /// </summary>
    UIDT_CONVENG_INPUT_INDEX                = ( UidTypes.UIDT_BBC_MAPPING+1 ),          // start index of CONVENG profile input pins

    UIDT_UIN_VM                             = ( UidTypes.UIDT_CONVENG_INPUT_INDEX + 1 ),             // user interface vector mode 
    
    UIDT_UIN_SM                             = ( UidTypes.UIDT_UIN_VM + 1 ),             // user interface scalar mode

    UIDT_PARAMR_F32                         = 300,        // Readonly parmameter of IEEE floating point
    /// <summary>
    /// Gives 301 to 304; the PDS block then gives 311 to 315.
    /// </summary>
    UIDT_PARAMR_INT32                       = (UidTypes.UIDT_PARAMR_F32+1), // Readonly parmameter of 4 byte Int signed/unsigned
    UIDT_PARAMR_ENUM                        = (UidTypes.UIDT_PARAMR_INT32+1),   // Readonly parameter of enumerated type
    UIDT_PARAMR_STRING                      = (UidTypes.UIDT_PARAMR_ENUM+1),    // Readonly string parameter on utf8 encoding
    UIDT_PARAMR_HEX                         = (UidTypes.UIDT_PARAMR_STRING+1),    // Readonly hex parameter
    UIDT_PDS_F32                            = 310,
    UIDT_PDS_INT32                          = (UidTypes.UIDT_PDS_F32+1),
    UIDT_PDS_ENUM                           = (UidTypes.UIDT_PDS_INT32+1),
    UIDT_PDS_UTF8_STRING                    = (UidTypes.UIDT_PDS_ENUM+1),
    UIDT_PDS_HEX                            = (UidTypes.UIDT_PDS_UTF8_STRING+1),
    UIDT_PDS_UINT32                         = (UidTypes.UIDT_PDS_HEX+1),
    UIDT_INFOR_F32                          = 330,
    /// <summary>
    /// Gives 331 to 334.
    /// </summary>
    UIDT_INFOR_INT32                        = (UidTypes.UIDT_INFOR_F32+1),
    UIDT_INFOR_ENUM                         = (UidTypes.UIDT_INFOR_INT32+1),
    UIDT_INFOR_UTF8_STRING                  = (UidTypes.UIDT_INFOR_ENUM + 1),   // Readonly information string parameter on utf8 encoding
    UIDT_INFOR_HEX                          = (UidTypes.UIDT_INFOR_UTF8_STRING + 1),   // Readonly information HEX parameter
    
    UIDT_CMDSTA_ENUM                        = 350,
    /// <summary>
    /// Gives 351 to 354.
    /// </summary>
    UIDT_NMT_NOTIFY_ENUM                    = (UidTypes.UIDT_CMDSTA_ENUM+1),
    UIDT_NMT_CONTROL_ENUM                   = (UidTypes.UIDT_NMT_NOTIFY_ENUM+1),
    UIDT_DEVICE_CONTROL_ENUM                = (UidTypes.UIDT_NMT_CONTROL_ENUM+1),
    UIDT_DEVICE_STATE_ENUM                  = (UidTypes.UIDT_DEVICE_CONTROL_ENUM +1),
    UIDT_FILETRANSFER_ENUM                  = 360,
    /// <summary>
    /// Gives 361 and 362, and FILESTATUS 363.
    /// </summary>
    UIDT_FILECOMMAND_ENUM                   = (UidTypes.UIDT_FILETRANSFER_ENUM + 1),
    UIDT_FILEARGUMENT_ENUM                  = (UidTypes.UIDT_FILECOMMAND_ENUM + 1),
    UIDT_FILESTATUS_ENUM                    = (UidTypes.UIDT_FILEARGUMENT_ENUM + 1),
    /// <summary>
    /// Seventeen above 363, so 380, leaving room for more file enums; COMMAND is 381.
    /// </summary>
    UIDT_STARTMANAGER_STATE_ENUM            = (UidTypes.UIDT_FILESTATUS_ENUM + 17),     // Give some slack !!!
    UIDT_STARTMANAGER_COMMAND_ENUM          = (UidTypes.UIDT_STARTMANAGER_STATE_ENUM + 1),
    
    UIDT_PARAMS_F32                         = 400,        // Setable Save parameter of IEE floating point
    /// <summary>
    /// Gives 401 to 406.
    /// </summary>
    UIDT_PARAMS_INT32                       = (UidTypes.UIDT_PARAMS_F32 + 1), // Setable Save paramter of 4 byte Int signed/unsigned
    UIDT_PARAMS_ENUM                        = (UidTypes.UIDT_PARAMS_INT32 + 1),   // Setable Save parameter of enumerated type
    UIDT_PARAMS_STRING                      = (UidTypes.UIDT_PARAMS_ENUM + 1),    // Setable Save string parameter on utf8 encoding
    UIDT_PARAMS_HEX                         = (UidTypes.UIDT_PARAMS_STRING + 1),    // Setable Save hex parameter
    UIDT_PARAMS_NANOPB                      = (UidTypes.UIDT_PARAMS_HEX + 1),         // Setable Save nano protobuf for array's
    UIDT_PARAMS_UID_REFERENCE               = (UidTypes.UIDT_PARAMS_NANOPB + 1),      // Setable Save UID reference
    
    UIDT_PDM_F32                            = 410,
    /// <summary>
    /// Gives 411 to 415.
    /// </summary>
    UIDT_PDM_INT32                          = (UidTypes.UIDT_PDM_F32 + 1),
    UIDT_PDM_ENUM                           = (UidTypes.UIDT_PDM_INT32 + 1),
    UIDT_PDM_UTF8_STRING                    = (UidTypes.UIDT_PDM_ENUM + 1),
    UIDT_PDM_HEX                            = (UidTypes.UIDT_PDM_UTF8_STRING + 1),
    UIDT_PDM_UINT32                         = (UidTypes.UIDT_PDM_HEX +1),
    
    UIDT_MONS_F32                           = 420,            // Real time Monitor Save
    /// <summary>
    /// Gives 421 to 424; the INFOS block after it gives 431 to 436.
    /// </summary>
    UIDT_MONS_INT32                         = (UidTypes.UIDT_MONS_F32+1),
    UIDT_MONS_ENUM                          = (UidTypes.UIDT_MONS_INT32+1),
    UIDT_MONS_UTF8_STRING                   = (UidTypes.UIDT_MONS_ENUM + 1),
    UIDT_MONS_HEX                           = (UidTypes.UIDT_MONS_UTF8_STRING + 1),

    UIDT_INFOS_F32                          = 430,            // Real time Information Save
    UIDT_INFOS_INT32                        = (UidTypes.UIDT_INFOS_F32+1),
    UIDT_INFOS_ENUM                         = (UidTypes.UIDT_INFOS_INT32+1),
    UIDT_INFOS_UTF8_STRING                  = (UidTypes.UIDT_INFOS_ENUM + 1),
    UIDT_INFOS_HEX                          = (UidTypes.UIDT_INFOS_UTF8_STRING + 1),
    UIDT_INFOS_UINT32                       = (UidTypes.UIDT_INFOS_HEX+1),
    UIDT_INFOS_NANOPB                       = (UidTypes.UIDT_INFOS_UINT32+1),

    UIDT_PROGRAMMER_OBJECT_INT32            = 480,
    /// <summary>
    /// Gives 481 to 483; FCT below is 491.
    /// </summary>
    UIDT_PROGRAMMER_OBJECT_ENUM             = (UidTypes.UIDT_PROGRAMMER_OBJECT_INT32 + 1),
    UIDT_PROGRAMMER_OBJECT_UTF8_STRING      = (UidTypes.UIDT_PROGRAMMER_OBJECT_ENUM + 1),
    UIDT_PROGRAMMER_OBJECT_NANOPB           = (UidTypes.UIDT_PROGRAMMER_OBJECT_UTF8_STRING + 1),

    UIDT_FCT_STEP                           = 490,
    UIDT_FCT                                = ( UidTypes.UIDT_FCT_STEP + 1 ),

    UIDT_REF_POPUP_INFO                     = 500,          // Reference to a info for a pop up
    UIDT_REF_POPUP_WARNING                  = 501,          // Reference to a warning for a pop up
    UIDT_REF_POPUP_ERROR                    = 502,          // Reference to a error for a pop up

    /// <summary>
    /// Severity levels 512 to 516, ordered from least to most final.
    /// </summary>
    UIDT_EH_ANOMALY                         = 512,      //EH_ANOMALY       - An unusual, unexplained and generally unacceptable condition that is likely to impede the function of the device -  i.e.blocked. Corrective action is required when this occurs but without resetting the device.
    UIDT_EH_DEFECT                          = 513,      //EH_DEFECT        - a type of normal event which indicates little changes in the sensors and/or system function that do not impede the performance of the system. Corrective action is recommended but not required. The system does not have to enter a state that has restrictions on device operation in this case. watch fro wear.
    UIDT_EH_ERROR                           = 514,      //EH_ERROR         - error..a generally regradable condition that has occurred within a device, system or component. It is recoverable and can be eliviate by acting accordingly. this location has a determined solutions. normally it is in test and for internal enng.
    UIDT_EH_FAULT                           = 515,      //EH_FAULT         - Depending on the circumstances that led up to the condition, fault may be an acceptable state for a device. This state occurs when essential system components are missing or damaged and/or environmental maximums have been exceeded and normal operation is impeded.                            // fault = error + time 
    UIDT_EH_FAILURE                         = 516,      //EH_FAILURE       - The condition is a disaster and is in some way irreversible. Either the system is incapable of recovering or significant damage has been done to the device and manual intervention (with the possibility of physical repair or replacement) is required to return the device to an operational state  i.e. SYSTEM MALFUNCTION !
    UIDT_SYS_STM_STATE_ID                   = 520,      // StMgr Sysytem state
     // enumerations
    UIDT_ENUMERATION_DEF                    = 1000,
    // references
    UIDT_REF_TEXT                           = 1001,     // UID reference to text
    UIDT_REF_HELP_TEXT                      = 1002,     // UID help to text
    UIDT_REF_INFO_OR_ERROR_TXT              = 1003,     // UID info or error to text
    UIDT_REF_SCREEN                         = 1004,     // UID reference to a screen
    UIDT_REF_SEG_SCREEN                     = 1005,     // UID reference to a segment display screen
    UIDT_REF_LED_PATTERN                    = 1006,     // UID reference to a LED pattern
    UIDT_REF_ICON                           = 1007,     // UID reference to a icon
    UIDT_REF_SOUNDE                         = 1008,     // UID reference to a soundeffect
    UIDT_REF_FUNCTION                       = 1009,     // UID reference to a function
    UIDT_REF_GUI_TEXT                       = 1010,     // UID reference to a guitxt i.e menu headind drive profile name etc
    UIDT_REF_PROG_ICON                      = 1011,     // UID reference to a programmer icon

    UIDT_DEVICE_SLAVE_OBJECT                = 2000,
    /// <summary>
    /// The chain gives 2001 to 2014, with GOBEX at 2005, its status and command enums at 2007 and
    /// 2008, and VERSIONINFO_STRUCT at 2014.
    /// </summary>
    UIDT_LOGICLAMASTER_OBJECT               = (UidTypes.UIDT_DEVICE_SLAVE_OBJECT + 1),
    UIDT_NETWORKMASTER_OBJECT               = (UidTypes.UIDT_LOGICLAMASTER_OBJECT + 1),
    UIDT_FILETRANSFER_OBJECT                = (UidTypes.UIDT_NETWORKMASTER_OBJECT + 1),
    UIDT_FILETRANSFERS_OBJECT               = (UidTypes.UIDT_FILETRANSFER_OBJECT + 1),
    UIDT_GOBEX_OBJECT                       = (UidTypes.UIDT_FILETRANSFERS_OBJECT + 1),
    UIDT_GOBEXS_OBJECT                      = (UidTypes.UIDT_GOBEX_OBJECT + 1),
    UIDT_GOBEX_STATUS_ENUM                  = (UidTypes.UIDT_GOBEXS_OBJECT + 1),
    UIDT_GOBEX_COMMAND_ENUM                 = (UidTypes.UIDT_GOBEX_STATUS_ENUM + 1),
    UIDT_PROGRAMMER_OBJECT_HANDSHAKING      = (UidTypes.UIDT_GOBEX_COMMAND_ENUM+1),
    UIDT_DEVICE_SLAVE_OBJECT_HANDSHAKINGS   = (UidTypes.UIDT_PROGRAMMER_OBJECT_HANDSHAKING+1),
    UIDT_DIAG_DATSCOPE_OBJMAP               = (UidTypes.UIDT_DEVICE_SLAVE_OBJECT_HANDSHAKINGS+1),
    
    UIDT_STARTMANAGER_OBJECT                = (UidTypes.UIDT_DIAG_DATSCOPE_OBJMAP + 1),
    UIDT_MEMORYDUMP_OBJECT                  = (UidTypes.UIDT_STARTMANAGER_OBJECT+1),
    
    UIDT_VERSIONINFO_STRUCT                 = (UidTypes.UIDT_MEMORYDUMP_OBJECT+1),
    
    UIDT_BLUETOOTH_OBJECT_UINT32            = 3000,
    /// <summary>
    /// Gives 3001.
    /// </summary>
    UIDT_BLUETOOTH_OBJECT_HEX               = (UidTypes.UIDT_BLUETOOTH_OBJECT_UINT32 +1),
}

} //namespace galvitix.econ.Core.Uid
