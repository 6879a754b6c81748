/*
 * Name constants for alarm handling: attribute values, a default latch variable count, and the
 * names of symbols, methods and global variables that alarm code generation works with. The values
 * are plain identifiers, so editing one here changes the text used for that symbol wherever the
 * constant is read.
 */
using System;

namespace VisuUtilities
{
    #region constants

    /// <summary>
    /// Attribute values grouped by the attribute they belong to; each group defines a single value,
    /// Update and Color.
    /// </summary>
    internal static class AttributeValues
    {
        internal static class AssignDestination
        {
            public const string Update = "Update";
        }
        internal static class EditorType
        {
            public const string Color = "Color";
        }
    }

    internal static class AlarmConstants
    {
        //used for calculation buffer size during code generation
        public const Int32 ALARM_GROUP_DEFAULT_LATCH_VARIABLES_COUNT = 2;
    }

    internal static class AlarmCodeGenerationConstants
    {
        //Symbol names in codegeneration header
        public const String ALARM_GROUP_FB = "AlarmGroupFB";
        public const String ALARM_CONSTANTS_GVL = "__Alm_Constants_GVL";
        public const String ALARM_SUPERGLOBAL_CONSTANTS_GVL = "__Alm_Constants_Superglobal_GVL";
        public const String ALARM_CONSTANTS_GVL_MAX_LATCH_VARIABLES = "MAX_LATCH_VARIABLES";
        public const String ALARM_CONSTANTS_GVL_ALL_ALARM_COUNT = "ALL_ALARM_COUNT";
        public const String ALARM_CONSTANTS_GVL_ALL_ALARMGROUP_COUNT = "ALL_ALARMGROUP_COUNT";
        public const String ALARM_GROUP_COUNT_ALARMS = "COUNT_ALARMS";
        public const String ALARM_GROUP_COUNT_EVENTS = "COUNT_EVENTS";
        public const String ALARM_CONSTANTS_GVL_CHECKSUM = "__alarmConfigChecksum";
        public const String ALARM_CONSTANTS_GVL_OC_LICENSE = "__ALARM_ONLINE_CHANGE_LICENSE";
        public const String ALARM_CONSTANTS_GVL_CHECK_INSTANCE_ALARMS_DURING_COMPILATION = "__checkInstanceAlarmsDuringCompilation";

        /// <summary>
        /// Entry point names for calls after download and after online change, both plain and
        /// concurrent, plus the storage task setup names.
        /// </summary>
        public const String ALARM_CALL_AFTER_DOWNLOAD_PRG = "__CallAfterDownload";
        public const String ALARM_CREATE_ALARM_STORAGE_TASK = "CreateAlarmStorageTask";
        public const String ALARM_INIT_STORAGE_TASK_INFO = "InitStorageTaskInfo";
        public const String ALARM_CALL_AFTER_ONLINE_CHANGE_FUN = "__CallAfterOnlineChange";
        public const String ALARM_CALL_AFTER_CONCURRENT_ONLINE_CHANGE_FUN = "__CallAfterConcurrentOnlineChange";
        public const String ALARM_GVL_LICENSING_POU_CHANGES = "__Alm_LicPouChanges";

        public const String ALARM_GROUP_ID = "ALARMGROUP_ID";
        public const String ALARM_GLOBAL_ACTIVE_ALARMS_STORAGE_INST = "g_ActiveAlarmsStorage";
        public const String PROP_ACTIVE_ALARMS_STORAGE_FIRST_CYCLE = "g_bFirstCycleAfterOnlineChange";
        public const String METHOD_CLEAR_TEMPLATE_DICTIONARY = "ClearTemplateDictionary";
        public const String METHOD_STORE_ALARMS = "StoreAlarms";
        public const String METHOD_NOTIFY_REINIT_DONE = "NotifyReinitDone";
        public const String METHOD_NOTIFY_AFTER_CONCURRENT_OC = "NotifyAfterConcurrentOC";

        /// <summary>
        /// Method names grouped under the ALARM_GROUP_METHOD_ prefix; FB_Exit keeps its own
        /// spelling, unlike the others.
        /// </summary>
        public const String ALARM_GROUP_METHOD_INITIALIZE_ALARMS = "InitializeAlarms";
        public const String ALARM_GROUP_METHOD_REGISTER_TEMPLATE_INSTANCES = "RegisterTemplateInstances";
        public const String ALARM_GROUP_METHOD_RESET = "Reset";
        public const String ALARM_GROUP_METHOD_FBEXIT = "FB_Exit";

        public const String ALARM_STORAGE_TASK_GROUP_NAME_VAR = "stStorageTaskGroupName";
        public const String GET_ALARM_TEMPLATE_CHECKSUM = "GetAlarmGroupTemplateChecksum";
        /// <summary>
        /// Only a prefix, not a complete identifier.
        /// </summary>
        public const String VARIABLE_GEN_CHECKSUM_PREFIX = "gen_Checksum";

        public const String ALARM_CONFIG_GLOBAL_INSTANCE_NAME = "g_Inst";
        /// <summary>
        /// Equals ALARM_CONFIG_WRAPPER_INSTANCE, a dot and ALARM_CONFIG_GLOBAL_INSTANCE_NAME.
        /// Change all three together, or the qualified path no longer matches its parts.
        /// </summary>
        public const String ALARM_CONFIG_GLOBAL_INSTANCE = "g_instWrapper.g_Inst";
        public const String ALARM_CONFIG_WRAPPER_INSTANCE = "g_instWrapper";
    }

    #endregion constants
}
