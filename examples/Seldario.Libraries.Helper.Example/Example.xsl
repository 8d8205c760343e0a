<?xml version="1.0" encoding="utf-8"?>
<!-- Hoja de estilos del ejemplo: pasa los datos del XML a una tabla HTML -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8"/>
	<xsl:template match="/data">
		<html><body><table>
			<tr><td>Nombre</td><td><xsl:value-of select="@name"/></td></tr>
			<tr><td>Cantidad</td><td><xsl:value-of select="count"/></td></tr>
			<tr><td>Fecha</td><td><xsl:value-of select="date"/></td></tr>
			<tr><td>Activo</td><td><xsl:value-of select="enabled"/></td></tr>
			<tr><td>Nota</td><td><xsl:value-of select="note"/></td></tr>
		</table></body></html>
	</xsl:template>
</xsl:stylesheet>
