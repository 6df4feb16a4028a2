/* Placeholder for jquery.grideditor.js: the EpicCms bundle requires the file; nothing in DataAPI loads it. */
